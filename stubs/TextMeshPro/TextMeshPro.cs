// Stand-in for the TextMesh Pro world-space text component (no renderer here): holds its text, alpha and shared font material.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text = "";
        public float alpha = 1f;

        // Shared by every copy of a prefab, as a font's material is; made on first read when none was given.
        [SerializeField] private Material _fontSharedMaterial;

        public Material fontSharedMaterial
        {
            get
            {
                if (_fontSharedMaterial == null) _fontSharedMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"));
                return _fontSharedMaterial;
            }
            set { _fontSharedMaterial = value; }
        }
    }
}
