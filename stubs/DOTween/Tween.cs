// Stand-in for DOTween's Tween, Tweener and Sequence (no asset-store code here): delay, loops, easing, nesting.
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Incremental }

    public enum RotateMode { Fast, LocalAxisAdd }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration;
        internal double elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool unscaled, playing = true, started, killed, nested, doneInParent;
        internal TweenCallback onComplete;

        internal Tween(object target, float duration, Ease ease)
        {
            this.target = target;
            this.duration = duration;
            this.ease = ease;
            DOTween.Add(this);
        }

        internal virtual float Duration { get { return duration; } }

        // Time this tween fills inside a sequence (an infinite loop counts once).
        internal float Span { get { return delay + Duration * (loops > 1 ? loops : 1); } }

        internal virtual bool TargetGone
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        // Captures start values; called once, when the delay has passed.
        internal abstract void Begin();

        // Sets the tweened value for a progress p (eased; 0 = start, 1 = end, above 1 for later incremental loops).
        internal abstract void Apply(float p);

        float Param(int loop, float f)
        {
            if (loopType == LoopType.Incremental && this is Tweener) return loop + Easing.Eval(ease, f);
            return Easing.Eval(ease, f);
        }

        int LoopCount { get { return Duration <= 0f ? 1 : loops < 0 ? int.MaxValue : System.Math.Max(loops, 1); } }

        // Puts the tween at `time` seconds after it was made (delay included); true once it has ended.
        // (Times within Eps of a boundary count as reached, so summed frame times do not cost a frame.)
        internal bool Goto(double time)
        {
            const double Eps = 1e-5;
            if (time < delay - Eps) return false;
            if (!started) { started = true; Begin(); }
            float d = Duration;
            double t = System.Math.Max(0.0, time - delay);
            int n = LoopCount;
            if (d <= 0f || (loops >= 0 && t >= (double)d * n - Eps))
            {
                Apply(Param(n - 1, 1f));
                return true;
            }
            int i = (int)((t + Eps) / d);
            float f = (float)System.Math.Max(0.0, (t - (double)i * d) / d);
            Apply(Param(i, f));
            return false;
        }

        // Back to the start value (used by sequences when they loop or rewind).
        internal void Rewind()
        {
            doneInParent = false;
            if (started) Apply(Param(0, 0f));
        }

        // One frame of a top-level tween.
        internal void Step(float dt)
        {
            if (!playing) return;
            elapsed += dt;
            if (Goto(elapsed))
            {
                killed = true;
                if (onComplete != null) onComplete();
            }
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            killed = true;
            if (complete)
            {
                if (!started) { started = true; Begin(); }
                Apply(Param(LoopCount == int.MaxValue ? 0 : LoopCount - 1, 1f));
                if (onComplete != null) onComplete();
            }
            OnKill();
        }

        internal virtual void OnKill() { }
    }

    public class Tweener : Tween
    {
        readonly System.Func<System.Action<float>> begin;
        System.Action<float> apply;

        // `begin` reads the start value and returns what sets the value for a progress.
        internal Tweener(object target, float duration, System.Func<System.Action<float>> begin)
            : base(target, duration, Ease.OutQuad)
        {
            this.begin = begin;
        }

        internal override void Begin() { apply = begin(); }

        internal override void Apply(float p) { apply(p); }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        readonly List<float> starts = new List<float>();
        float length, lastStart;

        internal Sequence() : base(null, 0f, Ease.Linear) { }

        internal override float Duration { get { return length; } }

        internal override bool TargetGone
        {
            get
            {
                foreach (Tween c in children)
                    if (c.TargetGone) return true;
                return false;
            }
        }

        public Sequence Append(Tween t) { return Add(length, t); }

        public Sequence Join(Tween t) { return Add(lastStart, t); }

        public Sequence AppendInterval(float interval)
        {
            length += interval;
            return this;
        }

        Sequence Add(float at, Tween t)
        {
            t.nested = true;
            children.Add(t);
            starts.Add(at);
            lastStart = at;
            if (at + t.Span > length) length = at + t.Span;
            return this;
        }

        internal override void Begin() { }

        internal override void Apply(float p)
        {
            float time = p * length;
            // Children not reached yet go back to their start (last first), then the reached ones
            // play forward in the order they were added, so a later one wins on a shared target.
            for (int k = children.Count - 1; k >= 0; k--)
                if (time < starts[k] - 1e-5f && !children[k].killed) children[k].Rewind();
            for (int k = 0; k < children.Count; k++)
            {
                Tween c = children[k];
                if (time < starts[k] - 1e-5f || c.killed) continue;
                bool done = c.Goto(time - starts[k]);
                if (done && !c.doneInParent)
                {
                    c.doneInParent = true;
                    if (c.onComplete != null) c.onComplete();
                }
                else if (!done) c.doneInParent = false;
            }
        }

        internal override void OnKill()
        {
            foreach (Tween c in children) c.killed = true;
        }
    }
}
