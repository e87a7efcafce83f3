// Stand-in for DOTween's static DOTween class and its hidden updater (no asset-store code here).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, () => { float a = getter(); return p => setter(a + (endValue - a) * p); });
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new Tweener(null, duration, () => { Color a = getter(); return p => setter(a + (endValue - a) * p); });
        }

        public static Sequence Sequence()
        {
            return new DG.Tweening.Sequence();
        }

        // Every new tween registers here; the updater is made on first use (again after Engine.Reset destroyed it).
        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            tweens.Add(t);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.nested || !ReferenceEquals(t.target, target)) continue;
                t.Kill(complete);
                count++;
            }
            return count;
        }

        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.nested) continue;
                if (t.TargetGone) { t.killed = true; continue; }
                try
                {
                    t.Step(t.unscaled ? unscaledDeltaTime : deltaTime);
                }
                catch (System.Exception e)
                {
                    // As the library's safe mode: a failing tween is dropped with a warning, the others go on.
                    t.killed = true;
                    Debug.LogWarning("DOTween: tween dropped after an error: " + e);
                }
            }
            tweens.RemoveAll(t => t.killed || t.nested);
        }
    }

    // The hidden updater: advances every live tween once a frame.
    internal sealed class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
