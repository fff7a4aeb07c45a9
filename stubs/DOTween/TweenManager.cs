// Stand-in for DOTween's update driver (DG.Tweening): advances the live tweens from the Unity player loop's update events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> _active = new List<Tween>();
        private static int _lastFrame;

        internal static T Add<T>(T tween) where T : Tween
        {
            Hook();
            _active.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            _active.Remove(tween);
        }

        internal static Tween[] All()
        {
            return _active.Where(x => x.active).ToArray();
        }

        internal static Tween[] Find(object targetOrId)
        {
            if (targetOrId == null)
            {
                return Array.Empty<Tween>();
            }

            return _active.Where(x => x.active
                && ((x.target != null && ReferenceEquals(x.target, targetOrId)) || (x.id != null && x.id.Equals(targetOrId))))
                .ToArray();
        }

        internal static void SafeInvoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }

            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween callback was caught: " + e);
            }
        }

        internal static void LogSafeMode(string what, Exception e)
        {
            Debug.LogWarning($"DOTween: the tween's {what} failed and the tween was killed: {e}");
        }

        // The player loop drops its event handlers on PlayerLoop.Reset, so every new tween re-subscribes
        // (removing first keeps one subscription). A frame count that went backwards means the loop was
        // reset: the tweens of the old run are dropped.
        private static void Hook()
        {
            if (Time.frameCount < _lastFrame)
            {
                _active.Clear();
            }

            _lastFrame = Time.frameCount;
            PlayerLoop.OnUpdate -= OnUpdate;
            PlayerLoop.OnUpdate += OnUpdate;
            PlayerLoop.OnLateUpdate -= OnLateUpdate;
            PlayerLoop.OnLateUpdate += OnLateUpdate;
            PlayerLoop.OnFixedUpdate -= OnFixedUpdate;
            PlayerLoop.OnFixedUpdate += OnFixedUpdate;
        }

        private static void OnUpdate()
        {
            Update(UpdateType.Normal, Time.deltaTime, Time.unscaledDeltaTime);
        }

        private static void OnLateUpdate()
        {
            Update(UpdateType.Late, Time.deltaTime, Time.unscaledDeltaTime);
        }

        private static void OnFixedUpdate()
        {
            Update(UpdateType.Fixed, Time.fixedDeltaTime, Time.fixedDeltaTime);
        }

        private static void Update(UpdateType updateType, float deltaTime, float unscaledDeltaTime)
        {
            _lastFrame = Time.frameCount;
            foreach (var tween in _active.ToArray())
            {
                if (tween.active && tween.isPlaying && tween.parent == null && tween.updateType == updateType)
                {
                    // The delta is passed on unchanged here, whereas DOTween also multiplies it by
                    // DOTween.timeScale and by the tween's own timeScale, which this stub has no
                    // field for.
                    tween.Advance(tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
            }
        }
    }
}
