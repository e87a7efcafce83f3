// Stand-in for Unity's UnityEngine.UI.Toggle and ToggleGroup (no Unity here): isOn with change events and
// one-on groups.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        // A new value fires onValueChanged; turning on first turns the group's other toggles off.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.TurnOthersOff(this);
                onValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.Unregister(this);
                m_Group = value;
                if (value == null) return;
                value.Register(this);
                if (m_IsOn) value.TurnOthersOff(this);
            }
        }

        // Copies made by Instantiate carry the group reference but not the group's list.
        void OnEnable()
        {
            if (m_Group != null) m_Group.Register(this);
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        readonly List<Toggle> _toggles = new List<Toggle>();

        internal void Register(Toggle toggle) { if (!_toggles.Contains(toggle)) _toggles.Add(toggle); }
        internal void Unregister(Toggle toggle) { _toggles.Remove(toggle); }

        // Only live toggles on active objects count, as only those take part in Unity's group.
        internal void TurnOthersOff(Toggle on)
        {
            foreach (var t in _toggles.ToArray())
            {
                if (t == null || t == on || t.group != this || !t.gameObject.activeInHierarchy) continue;
                t.isOn = false;
            }
        }
    }
}
