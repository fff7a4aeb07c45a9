// Stand-in for DOTween's easing functions (DG.Tweening): Robert Penner's equations for the eases the game uses, and AnimationCurve eases.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class EaseManager
    {
        public const float DefaultOvershoot = 1.70158f;

        /// <summary>The eased fraction (0 at the start, 1 at the end; may leave 0..1 for Back eases).</summary>
        public static float Evaluate(Ease ease, AnimationCurve curve, float time, float duration, float overshoot)
        {
            if (duration <= 0f)
            {
                return 1f;
            }

            float t = Math.Clamp(time / duration, 0f, 1f);
            if (curve != null)
            {
                float curveLength = curve.length > 0 ? curve[curve.length - 1].time : 1f;
                return curve.Evaluate(t * curveLength);
            }

            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * (Math.PI / 2));
                case Ease.InQuart:
                    return t * t * t * t;
                case Ease.InBack:
                    return t * t * ((overshoot + 1f) * t - overshoot);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((overshoot + 1f) * t + overshoot) + 1f;
                case Ease.OutBounce:
                    return OutBounce(t);
                // Eases without a case here, Unset included, fall to OutQuad, while DOTween
                // computes each of its own eases.
                default:
                    return -t * (t - 2f);
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }

            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }

            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }

            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
