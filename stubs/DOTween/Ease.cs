// Stand-in for DOTween's Ease enum and the easing curves it names (the ones the scripts use).
namespace DG.Tweening
{
    public enum Ease { Linear, InSine, InQuad, OutQuad, InOutQuad, InCubic, InOutCubic }

    internal static class Easing
    {
        // Maps a linear progress t (0..1) to the eased progress.
        internal static float Eval(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)System.Math.Cos(t * System.Math.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                default: return t;
            }
        }
    }
}
