// Stand-in-only delivery of the player's clicks, drags and slider sets, standing in for Unity's event
// system raycast and dispatch (no Unity here).
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class UIInput
    {
        // Reachable when active, every CanvasGroup above lets raycasts through, and its Selectable
        // (if any) is interactable.
        public static bool CanReceive(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            if (!CanvasGroup.AllAbove(go.transform, g => g.blocksRaycasts)) return false;
            var selectable = go.GetComponent<Selectable>();
            return selectable == null || selectable.IsInteractable();
        }

        public static bool Click(GameObject go)
        {
            if (!CanReceive(go)) return false;
            bool received = false;
            var button = go.GetComponent<Button>();
            if (button != null)
            {
                button.onClick.Invoke();
                received = true;
            }
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                // A toggle that is on in a group stays on (no group here allows switching off).
                bool keepOn = toggle.isOn && toggle.group != null;
                if (!keepOn) toggle.isOn = !toggle.isOn;
                received = true;
            }
            foreach (var handler in go.GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(new PointerEventData());
                received = true;
            }
            return received;
        }

        public static bool Drag(GameObject go, Vector2 screenPoint)
        {
            if (!CanReceive(go)) return false;
            bool received = false;
            foreach (var handler in go.GetComponents<IDragHandler>())
            {
                handler.OnDrag(new PointerEventData { position = screenPoint });
                received = true;
            }
            return received;
        }

        public static bool SetSlider(GameObject go, float value)
        {
            if (!CanReceive(go)) return false;
            var slider = go.GetComponent<Slider>();
            if (slider == null) return false;
            slider.value = value;
            return true;
        }
    }
}
