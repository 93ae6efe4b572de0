// Stand-in for DOTween's Ease: the curves the game's scripts use, OutQuad being the default.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        InQuad,
        OutQuad,
        InExpo
    }

    internal static class EaseCurve
    {
        // Eased progress for linear progress t in 0..1.
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return t * t;
                case Ease.InExpo:
                    return t == 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1.0));
                default:
                    return -t * (t - 2f);
            }
        }
    }
}
