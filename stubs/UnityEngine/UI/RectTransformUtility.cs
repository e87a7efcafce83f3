// Stand-in for Unity's UnityEngine.RectTransformUtility (no Unity here): screen point to a rect's plane, by
// plain ray math.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        // Casts the ray through the screen point onto the plane of the rect; false if it runs parallel.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Vector3 origin, direction;
            if (cam != null) CameraRay(cam, screenPoint, out origin, out direction);
            else OverlayRay(rect, screenPoint, out origin, out direction);

            Vector3 normal = rect.rotation * Vector3.forward;
            float along = Vector3.Dot(direction, normal);
            if (Mathf.Abs(along) < 1e-6f) return false;
            float distance = Vector3.Dot(rect.position - origin, normal) / along;
            worldPoint = origin + direction * distance;
            return true;
        }

        // Screen-overlay canvas: the screen's centre is the root canvas's origin and one canvas unit
        // is scaleFactor pixels; the ray runs along the canvas's forward axis. Without a canvas, world
        // units are pixels.
        static void OverlayRay(RectTransform rect, Vector2 screenPoint, out Vector3 origin, out Vector3 direction)
        {
            Canvas canvas = null;
            for (Transform t = rect; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null) canvas = c;
            }
            if (canvas == null)
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
                direction = Vector3.forward;
                return;
            }
            float scale = canvas.scaleFactor;
            var onCanvas = new Vector3((screenPoint.x - Screen.width * 0.5f) / scale, (screenPoint.y - Screen.height * 0.5f) / scale, 0f);
            origin = canvas.transform.TransformPoint(onCanvas);
            direction = canvas.transform.rotation * Vector3.forward;
        }

        // Perspective camera: vertical field of view, aspect of the screen.
        static void CameraRay(Camera cam, Vector2 screenPoint, out Vector3 origin, out Vector3 direction)
        {
            float tan = Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            var view = new Vector3((screenPoint.x / Screen.width * 2f - 1f) * tan * aspect, (screenPoint.y / Screen.height * 2f - 1f) * tan, 1f);
            origin = cam.transform.position;
            direction = cam.transform.rotation * view;
        }
    }
}
