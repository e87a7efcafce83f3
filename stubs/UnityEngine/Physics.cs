// Stand-in for Unity's colliders and trigger events (no Unity here): sphere-box and sphere-sphere overlap after each fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    /// Finds pairs that start to overlap and sends OnTriggerEnter(other) to both objects' scripts.
    static class Physics
    {
        static readonly List<Collider> s_colliders = new List<Collider>();
        static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        internal static void Add(Collider c) => s_colliders.Add(c);

        internal static void Reset()
        {
            s_colliders.Clear();
            s_touching.Clear();
        }

        /// <summary>
        /// This check ignores isTrigger, and no Rigidbody is needed, while Unity sends
        /// OnTriggerEnter only when one of the pair is a trigger and one has a Rigidbody; Step also
        /// never tests box-box pairs and sends no stay or exit events.
        /// </summary>
        static bool Counts(Collider c) => !c._destroyed && c.enabled && c._go.activeInHierarchy;

        internal static void Step()
        {
            s_colliders.RemoveAll(c => c._destroyed);
            var live = s_colliders.FindAll(Counts);
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                if (!(live[i] is SphereCollider s)) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    Collider o = live[j];
                    if (ReferenceEquals(o._go, s._go)) continue;
                    bool hit;
                    if (o is BoxCollider b) hit = Overlap(s, b);
                    else if (o is SphereCollider s2 && s._id < s2._id) hit = Overlap(s, s2);
                    else continue;
                    if (!hit) continue;
                    now.Add((s, o));
                    if (!s_touching.Contains((s, o))) entered.Add((s, o));
                }
            }
            s_touching = now;
            foreach ((Collider a, Collider b) in entered)
            {
                Notify(a._go, b);
                Notify(b._go, a);
            }
        }

        static void Notify(GameObject go, Collider other)
        {
            if (go._destroyed) return;
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour mb && !mb._destroyed)
                    Engine.Send(mb, "OnTriggerEnter", other, typeof(Collider));
        }

        static Vector3 Centre(SphereCollider s) => s.transform.TransformPoint(s.center);

        static float Radius(SphereCollider s)
        {
            Vector3 l = s.transform.lossyScale;
            return s.radius * Math.Max(Math.Abs(l.x), Math.Max(Math.Abs(l.y), Math.Abs(l.z)));
        }

        static bool Overlap(SphereCollider a, SphereCollider b)
        {
            float r = Radius(a) + Radius(b);
            return (Centre(a) - Centre(b)).sqrMagnitude <= r * r;
        }

        /// The sphere's centre in the box's local frame, its distance to the box measured in world units.
        static bool Overlap(SphereCollider s, BoxCollider b)
        {
            Vector3 p = b.transform.InverseTransformPoint(Centre(s)) - b.center;
            Vector3 h = b.size * 0.5f, scale = b.transform.lossyScale;
            float dx = Outside(p.x, Math.Abs(h.x)) * Math.Abs(scale.x);
            float dy = Outside(p.y, Math.Abs(h.y)) * Math.Abs(scale.y);
            float dz = Outside(p.z, Math.Abs(h.z)) * Math.Abs(scale.z);
            float r = Radius(s);
            return dx * dx + dy * dy + dz * dz <= r * r;
        }

        static float Outside(float v, float half) => v > half ? v - half : v < -half ? -half - v : 0f;
    }
}
