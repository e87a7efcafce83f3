// Stand-in for Unity's Renderer, MeshRenderer and ParticleSystemRenderer (no Unity here): they hold their material; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material _material;
        // Whether _material is this renderer's own copy.
        bool _own;

        /// The material shared with whatever else uses it.
        public Material sharedMaterial { get { return _material; } set { _material = value; _own = false; } }

        /// This renderer's own material: the first read copies the shared one, so changes stay here.
        public Material material
        {
            get
            {
                if (!_own && _material != null)
                {
                    _material = new Material(_material) { name = _material.name + " (Instance)" };
                    _own = true;
                }
                return _material;
            }
            set { _material = value; _own = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer { }
}
