// Stand-in for DOTween's chained settings (DG.Tweening TweenSettingsExtensions / TweenExtensions): each returns the tween it was called on.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return IfActive(t, x =>
            {
                x.easeType = ease == Ease.Unset ? (x is Sequence ? Ease.Linear : Ease.OutQuad) : ease;
                x.customEase = null;
            });
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            return IfActive(SetEase(t, ease), x => x.easeOvershootOrAmplitude = overshoot);
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            return IfActive(t, x => x.customEase = animCurve);
        }

        /// <summary>isIndependentUpdate: run on unscaled time, ignoring Time.timeScale.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            // Only the independent flag changes here and the update type stays as it was, whereas
            // DOTween's one-argument overload also resets the update type to
            // DOTween.defaultUpdateType.
            return IfActive(t, x => x.isIndependentUpdate = isIndependentUpdate);
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            return IfActive(t, x =>
            {
                x.updateType = updateType;
                x.isIndependentUpdate = isIndependentUpdate;
            });
        }

        public static T SetId<T>(this T t, object objectId) where T : Tween
        {
            return IfActive(t, x => x.id = objectId);
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            return IfActive(t, x => x.onStart = action);
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            return IfActive(t, x => x.onUpdate = action);
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            return IfActive(t, x => x.onComplete = action);
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            return IfActive(t, x => x.onKill = action);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null && !t.isComplete)
            {
                t.isPlaying = true;
            }

            return t;
        }

        // Settings only apply to a tween that exists and has not been killed.
        private static T IfActive<T>(T t, Action<T> apply) where T : Tween
        {
            if (t != null && t.active)
            {
                apply(t);
            }

            return t;
        }
    }
}
