// Stand-in for DOTween's Ease enum and its ease curves (not the real library): the usual Penner-style curves,
// written plainly. Back uses the overshoot 1.70158 and Elastic the period 0.3, as DOTween's defaults give.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Linear is the first member and so the default value of Ease in this stub, while DOTween's
    /// enum starts with Unset and also has the Flash eases and its internal members, which are not
    /// defined here.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
    }

    static class EaseCurves
    {
        const float Overshoot = 1.70158f;
        const float Period = 0.3f;
        const float HalfPi = (float)(Math.PI / 2);

        /// <summary>The eased value of t (0..1).</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return InOut(t, p => p * p);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return Out(t, p => p * p * p);
                case Ease.InOutCubic: return InOut(t, p => p * p * p);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return Out(t, p => p * p * p * p);
                case Ease.InOutQuart: return InOut(t, p => p * p * p * p);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: return Out(t, p => p * p * p * p * p);
                case Ease.InOutQuint: return InOut(t, p => p * p * p * p * p);
                case Ease.InExpo: return ExpoIn(t);
                case Ease.OutExpo: return Out(t, ExpoIn);
                case Ease.InOutExpo: return InOut(t, ExpoIn);
                case Ease.InCirc: return CircIn(t);
                case Ease.OutCirc: return Out(t, CircIn);
                case Ease.InOutCirc: return InOut(t, CircIn);
                case Ease.InElastic: return ElasticIn(t);
                case Ease.OutElastic: return Out(t, ElasticIn);
                case Ease.InOutElastic: return InOut(t, ElasticIn);
                case Ease.InBack: return BackIn(t);
                case Ease.OutBack: return Out(t, BackIn);
                // In-out Back runs In Back on each half with the same overshoot of 1.70158, while
                // DOTween, following Penner, multiplies the overshoot by 1.525 for InOutBack, so
                // the dip and overshoot here come out smaller.
                case Ease.InOutBack: return InOut(t, BackIn);
                case Ease.InBounce: return 1f - BounceOut(1f - t);
                case Ease.OutBounce: return BounceOut(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) * 0.5f : BounceOut(2f * t - 1f) * 0.5f + 0.5f;
                default: return t;
            }
        }

        // An "out" curve is the "in" curve turned around; an "in-out" one is the "in" curve on each half.
        static float Out(float t, Func<float, float> ein) { return 1f - ein(1f - t); }
        static float InOut(float t, Func<float, float> ein) { return t < 0.5f ? ein(2f * t) * 0.5f : 1f - ein(2f - 2f * t) * 0.5f; }

        static float ExpoIn(float t) { return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f)); }
        static float CircIn(float t) { return 1f - (float)Math.Sqrt(1f - t * t); }
        static float BackIn(float t) { return t * t * ((Overshoot + 1f) * t - Overshoot); }
        static float ElasticIn(float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            float s = Period / 4f;
            float p = t - 1f;
            return -(float)(Math.Pow(2, 10 * p) * Math.Sin((p - s) * (2 * Math.PI) / Period));
        }
        static float BounceOut(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
