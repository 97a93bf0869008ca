// Stand-in for DOTween's Ease (DG.Tweening): the eases the scripts use, by their usual formulas.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Only these seven eases exist in this stub, and Linear is the first value, so a default Ease
    /// is Linear here; in DOTween the first value is Unset.
    /// </summary>
    public enum Ease { Linear, OutQuad, InOutQuad, OutCubic, OutQuart, InOutQuart, OutElastic }

    internal static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.OutCubic: return 1f - Pow(1f - t, 3);
                case Ease.OutQuart: return 1f - Pow(1f - t, 4);
                case Ease.InOutQuart: return t < 0.5f ? 8f * Pow(t, 4) : 1f - 8f * Pow(1f - t, 4);
                case Ease.OutElastic:
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                default: return t;
            }
        }

        private static float Pow(float x, int n)
        {
            float r = 1f;
            for (int i = 0; i < n; i++) r *= x;
            return r;
        }
    }
}
