// Stand-in for Unity's Input, Touch and TouchPhase (no Unity here): fingers and tilt are set by the player.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        // Fingers held now (set by the player), in the order they went down.
        static readonly List<int> s_heldOrder = new List<int>();
        static readonly Dictionary<int, Vector2> s_held = new Dictionary<int, Vector2>();
        // Fingers as the previous frame saw them.
        static readonly List<int> s_lastOrder = new List<int>();
        static readonly Dictionary<int, Vector2> s_last = new Dictionary<int, Vector2>();
        static Touch[] s_touches = new Touch[0];

        public static Vector3 acceleration { get; private set; }
        public static int touchCount => s_touches.Length;
        public static Touch[] touches => (Touch[])s_touches.Clone();
        public static Touch GetTouch(int index) => s_touches[index];

        /// Stand-in only: puts a finger down, or moves it.
        public static void SetFinger(int fingerId, Vector2 position)
        {
            if (!s_held.ContainsKey(fingerId)) s_heldOrder.Add(fingerId);
            s_held[fingerId] = position;
        }

        /// Stand-in only: lifts a finger (Ended for one frame).
        public static void LiftFinger(int fingerId)
        {
            s_held.Remove(fingerId);
            s_heldOrder.Remove(fingerId);
        }

        public static void LiftAll()
        {
            s_held.Clear();
            s_heldOrder.Clear();
        }

        public static void SetAcceleration(Vector3 a) => acceleration = a;

        /// Called by Engine.Step: turns the held fingers into this frame's touches.
        public static void BeginFrame()
        {
            var list = new List<Touch>();
            foreach (int id in s_heldOrder)
            {
                Vector2 p = s_held[id];
                var t = new Touch { position = p, phase = TouchPhase.Began };
                if (s_last.TryGetValue(id, out Vector2 old))
                    t.phase = old == p ? TouchPhase.Stationary : TouchPhase.Moved;
                list.Add(t);
            }
            foreach (int id in s_lastOrder)
                if (!s_held.ContainsKey(id))
                    list.Add(new Touch { position = s_last[id], phase = TouchPhase.Ended });
            s_touches = list.ToArray();
            s_last.Clear();
            foreach (KeyValuePair<int, Vector2> kv in s_held) s_last[kv.Key] = kv.Value;
            s_lastOrder.Clear();
            s_lastOrder.AddRange(s_heldOrder);
        }

        internal static void Reset()
        {
            LiftAll();
            s_last.Clear();
            s_lastOrder.Clear();
            s_touches = new Touch[0];
            acceleration = Vector3.zero;
        }
    }
}
