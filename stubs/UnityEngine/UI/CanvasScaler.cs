// Stand-in for Unity's UnityEngine.UI.CanvasScaler (no Unity here): the scale-with-screen-size rule.
using System;

namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;

        // Blends the width and height ratios in log2 space: match 0 follows the width, 1 the height.
        internal float ScaleFor(float screenWidth, float screenHeight)
        {
            float w = MathF.Log2(screenWidth / referenceResolution.x);
            float h = MathF.Log2(screenHeight / referenceResolution.y);
            return MathF.Pow(2f, Mathf.Lerp(w, h, matchWidthOrHeight));
        }
    }
}
