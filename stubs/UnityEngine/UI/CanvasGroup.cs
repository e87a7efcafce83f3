// Stand-in for Unity's UnityEngine.CanvasGroup (no Unity here): alpha and the raycast/interactable switches.
using System;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        // True when every group on t and its parents passes the test.
        internal static bool AllAbove(Transform t, Func<CanvasGroup, bool> test)
        {
            for (; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group == null) continue;
                if (!test(group)) return false;
            }
            return true;
        }
    }
}
