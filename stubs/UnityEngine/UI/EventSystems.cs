// Stand-in for Unity's UnityEngine.EventSystems pointer data and handler interfaces (no Unity here).
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        // Camera of the canvas the pointer is over; null for a screen-overlay canvas (the stand-in's case).
        public Camera enterEventCamera;
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
