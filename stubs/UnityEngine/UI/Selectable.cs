// Stand-in for Unity's UnityEngine.UI.Selectable and Button (no Unity here): interactable state and onClick.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        // Its own switch and every CanvasGroup above it (up to one that ignores its parents).
        public virtual bool IsInteractable()
        {
            return interactable && CanvasGroup.AllAbove(transform, g => g.interactable);
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
