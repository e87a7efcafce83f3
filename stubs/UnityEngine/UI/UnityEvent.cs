// Stand-in for Unity's UnityEngine.Events.UnityEvent (no Unity here): a plain listener list invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> _calls;

        public void AddListener(UnityAction call) { (_calls ??= new List<UnityAction>()).Add(call); }
        public void RemoveAllListeners() { _calls?.Clear(); }

        // Runs over a snapshot, so listeners added or removed during the call take effect next time.
        public void Invoke()
        {
            if (_calls == null) return;
            foreach (var call in _calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> _calls;

        public void AddListener(UnityAction<T0> call) { (_calls ??= new List<UnityAction<T0>>()).Add(call); }

        public void Invoke(T0 arg0)
        {
            if (_calls == null) return;
            foreach (var call in _calls.ToArray()) call(arg0);
        }
    }
}
