// Stand-in for Unity's UnityEngine.Canvas (no Unity here): only the UI scale factor; nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        // Screen pixels per canvas unit: from a CanvasScaler on the same object, 1 without one.
        public float scaleFactor
        {
            get
            {
                var scaler = GetComponent<UI.CanvasScaler>();
                return scaler == null ? 1f : scaler.ScaleFor(Screen.width, Screen.height);
            }
        }
    }
}
