// Stand-in for DOTween's shortcut extensions (DOFade, DOColor, DOFloat, DOLocalMove..., DOKill) on Unity objects.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Float(object target, System.Func<float> get, System.Action<float> set, float end, float duration)
        {
            return new Tweener(target, duration, () => { float a = get(); return p => set(a + (end - a) * p); });
        }

        static Tweener Vector(object target, System.Func<Vector3> get, System.Action<Vector3> set, Vector3 end, float duration)
        {
            return new Tweener(target, duration, () => { Vector3 a = get(); return p => set(a + (end - a) * p); });
        }

        static Tweener Colour(object target, System.Func<Color> get, System.Action<Color> set, Color end, float duration)
        {
            return new Tweener(target, duration, () => { Color a = get(); return p => set(a + (end - a) * p); });
        }

        // Alpha of a CanvasGroup.
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }

        // Alpha of an Image's or Text's colour.
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Colour(target, () => target.color, v => target.color = v, endValue, duration);
        }

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            return Colour(target, () => target.GetColor(property), v => target.SetColor(property, v), endValue, duration);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return Float(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.x, v => { Vector3 l = target.localPosition; l.x = v; target.localPosition = l; }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.y, v => { Vector3 l = target.localPosition; l.y = v; target.localPosition = l; }, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.z, v => { Vector3 l = target.localPosition; l.z = v; target.localPosition = l; }, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.anchoredPosition.y, v =>
            {
                Vector2 a = target.anchoredPosition;
                a.y = v;
                target.anchoredPosition = a;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration);
        }

        // Fast: to the given euler angles, each axis the short way round (a half turn goes the way
        // it is written). LocalAxisAdd: turns by the given euler angles from the current rotation.
        // An Incremental loop adds the same turn again each loop.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () =>
            {
                if (mode == RotateMode.LocalAxisAdd)
                {
                    Quaternion from = target.localRotation;
                    return p => target.localRotation = from * Quaternion.Euler(endValue * p);
                }
                Vector3 s = target.localEulerAngles;
                Vector3 d = new Vector3(Half(endValue.x - s.x), Half(endValue.y - s.y), Half(endValue.z - s.z));
                return p => target.localRotation = Quaternion.Euler(s + d * p);
            });
        }

        // An angle difference brought into -180..180 (-180 stays -180).
        static float Half(float a)
        {
            a = (a + 180f) % 360f;
            if (a < 0f) a += 360f;
            return a - 180f;
        }

        // Shakes the local position through random offsets (vibrato per second), shrinking to
        // nothing over the duration, and ends back at the start position (each offset takes a fresh
        // random direction). randomness, snapping and fadeOut are not used: the one caller fades
        // out, unsnapped.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Tweener t = new Tweener(target, duration, () =>
            {
                Vector3 start = target.localPosition;
                int n = Mathf.Max(2, Mathf.RoundToInt(vibrato * duration));
                Vector3[] offsets = new Vector3[n + 1];
                for (int k = 1; k < n; k++)
                    offsets[k] = Random.insideUnitSphere.normalized * (strength * (1f - (float)k / n));
                return p =>
                {
                    float x = Mathf.Clamp01(p) * n;
                    int k = Mathf.Min((int)x, n - 1);
                    target.localPosition = start + offsets[k] + (offsets[k + 1] - offsets[k]) * (x - k);
                };
            });
            return t.SetEase(Ease.Linear);
        }

        // Kills the tweens made by these shortcuts on this target (complete: jump to their end first).
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }

        public static int DOKill(this Material target)
        {
            return DOTween.KillTarget(target, false);
        }
    }
}
