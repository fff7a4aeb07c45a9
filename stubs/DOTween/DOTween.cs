// Stand-in for DG.Tweening.DOTween (DOTween): creates tweens and kills, completes or finds them by target or id.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<int>(getter, setter, endValue, duration,
                (a, b, t) => (int)Math.Round(a + (b - a) * (double)t)));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped));
        }

        /// <summary>A virtual tween: calls the setter with values from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return To(() => startValue, setter, endValue, duration);
        }

        /// <summary>Tweens only the alpha of a colour.</summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Color>(getter, setter, new Color(0f, 0f, 0f, endValue), duration,
                (a, b, t) => new Color(a.r, a.g, a.b, a.a + (b.a - a.a) * t)));
        }

        public static Sequence Sequence()
        {
            return TweenManager.Add(new Sequence());
        }

        /// <summary>Kills the tweens whose target is this object or whose id equals it. Returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (var tween in TweenManager.Find(targetOrId))
            {
                tween.Kill(complete);
                count++;
            }

            return count;
        }

        public static int KillAll(bool complete = false)
        {
            int count = 0;
            foreach (var tween in TweenManager.All())
            {
                tween.Kill(complete);
                count++;
            }

            return count;
        }

        /// <summary>Completes the tweens whose target is this object or whose id equals it. Returns how many.</summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            int count = 0;
            foreach (var tween in TweenManager.Find(targetOrId))
            {
                tween.Complete(withCallbacks);
                count++;
            }

            return count;
        }

        /// <summary>True if a live tween (not one nested in a sequence) has this target or id.</summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (var tween in TweenManager.Find(targetOrId))
            {
                if (!alsoCheckIfIsPlaying || tween.isPlaying)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
