// Stand-in for Unity's Material, Shader and ShaderVariantCollection (no Unity here): named properties held as given, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        /// The same id for the same name, for the whole run.
        public static int PropertyToID(string name)
        {
            lock (s_ids)
            {
                if (!s_ids.TryGetValue(name, out int id)) s_ids[name] = id = s_ids.Count + 1;
                return id;
            }
        }

        /// Every name exists here: the first call makes the shader, later calls return it.
        public static Shader Find(string name)
        {
            lock (s_shaders)
            {
                if (!s_shaders.TryGetValue(name, out Shader s)) s_shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        /// A copy of every property of source.
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            foreach (var kv in source._colors) _colors[kv.Key] = kv.Value;
            foreach (var kv in source._floats) _floats[kv.Key] = kv.Value;
            mainTexture = source.mainTexture;
        }

        internal override Object CloneAsset() => new Material(this) { name = name + "(Clone)" };

        /// The "_MainTex" property.
        public Texture mainTexture { get; set; }

        // A property never set reads as zero (clear, 0, null).
        public Color GetColor(int id) => _colors.TryGetValue(id, out Color c) ? c : default;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public void SetColor(int id, Color value) { _colors[id] = value; }
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);

        public float GetFloat(int id) => _floats.TryGetValue(id, out float f) ? f : 0f;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public void SetFloat(int id, float value) { _floats[id] = value; }
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
    }

    /// Shaders are never compiled here, so there is nothing to warm up.
    public class ShaderVariantCollection : Object
    {
        public void WarmUp() { }
    }
}
