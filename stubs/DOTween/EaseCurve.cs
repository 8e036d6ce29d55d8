// Stand-in for DOTween's ease functions (DOTween by Demigiant): the named eases the scripts use, as curves over 0..1.
using System;

namespace DG.Tweening
{
    internal static class EaseCurve
    {
        /// <summary>
        /// The overshoot is fixed here, so InBack, OutBack and Flash always use this value, whereas
        /// DOTween lets SetEase give each tween its own overshoot.
        /// </summary>
        const float Overshoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
                case Ease.OutQuint:
                    return 1f - (float)Math.Pow(1f - t, 5);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(Math.Max(0f, 1f - (t - 1f) * (t - 1f)));
                case Ease.InBack:
                    return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack:
                    {
                        float u = t - 1f;
                        return 1f + u * u * ((Overshoot + 1f) * u + Overshoot);
                    }
                case Ease.OutBounce:
                    return Bounce(t);
                case Ease.Flash:
                    return Flash(t);
            }
            return t;
        }

        static float Bounce(float t)
        {
            const float k = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return k * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return k * t * t + 0.984375f;
        }

        // Flashes back and forth between start and end (the overshoot counts the flashes, rounded up to an odd number
        // so the last one ends on the end value).
        static float Flash(float t)
        {
            int n = (int)Math.Ceiling(Overshoot);
            if (n % 2 == 0)
            {
                n++;
            }
            float s = t * n;
            int i = Math.Min((int)s, n - 1);
            float f = s - i;
            return i % 2 == 0 ? f : 1f - f;
        }
    }
}
