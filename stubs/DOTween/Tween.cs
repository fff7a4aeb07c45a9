// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): tweens that move their targets as the player loop advances.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object id;
        public object target;
        public float easeOvershootOrAmplitude = EaseManager.DefaultOvershoot;

        public TweenCallback onStart;
        public TweenCallback onUpdate;
        public TweenCallback onComplete;
        public TweenCallback onKill;

        internal Ease easeType;
        internal AnimationCurve customEase;
        /// <summary>
        /// Fixed to Normal here, whereas DOTween starts each tween on DOTween.defaultUpdateType.
        /// </summary>
        internal UpdateType updateType = UpdateType.Normal;
        internal bool isIndependentUpdate;
        /// <summary>
        /// Every tween starts playing here, whereas DOTween takes the starting state from
        /// DOTween.defaultAutoPlay.
        /// </summary>
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool startupDone;
        internal bool playedOnce;
        /// <summary>
        /// Always true at creation here, whereas DOTween takes it from DOTween.defaultAutoKill.
        /// </summary>
        internal bool autoKill = true;
        internal Sequence parent;
        internal float duration;

        internal Tween(Ease defaultEase)
        {
            easeType = defaultEase;
        }

        /// <summary>False once the tween has been killed (or completed, since tweens kill themselves then).</summary>
        public bool active { get; internal set; } = true;

        /// <summary>Elapsed time in seconds, from 0 to the duration.</summary>
        public float position { get; internal set; }

        public bool IsPlaying()
        {
            return active && isPlaying;
        }

        /// <summary>
        /// Jumps to the end and fires OnComplete. withCallbacks: for sequences, whether their AppendCallbacks
        /// still fire (the nested tweens' own callbacks always do).
        /// </summary>
        public void Complete(bool withCallbacks = false)
        {
            if (!active || parent != null || isComplete)
            {
                return;
            }

            Goto(duration, withCallbacks);
        }

        /// <summary>Stops and removes the tween; with complete it first jumps to the end (OnComplete fires). Nested tweens can't be killed alone.</summary>
        public void Kill(bool complete = false)
        {
            if (!active || parent != null)
            {
                return;
            }

            if (complete)
            {
                Complete();
                if (!active)
                {
                    return;
                }
            }

            Despawn();
        }

        internal void Despawn()
        {
            if (!active)
            {
                return;
            }

            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            OnDespawn();
            TweenManager.SafeInvoke(onKill);
        }

        internal virtual void OnDespawn()
        {
        }

        /// <summary>Moves a playing top-level tween forward by its update's delta time.</summary>
        internal void Advance(float deltaTime)
        {
            Goto(position + deltaTime, true);
        }

        internal void Goto(float to, bool withCallbacks)
        {
            if (!active)
            {
                return;
            }

            if (TargetDestroyed())
            {
                Despawn();
                return;
            }

            if (!startupDone)
            {
                startupDone = true;
                if (!Startup())
                {
                    Despawn();
                    return;
                }
            }

            if (!playedOnce)
            {
                playedOnce = true;
                TweenManager.SafeInvoke(onStart);
                if (!active)
                {
                    return;
                }
            }

            position = Math.Clamp(to, 0f, duration);
            bool completes = to >= duration;
            if (!ApplyPosition(position, completes, withCallbacks) || !active)
            {
                if (active)
                {
                    Despawn();
                }

                return;
            }

            TweenManager.SafeInvoke(onUpdate);

            if (completes && active && !isComplete)
            {
                isComplete = true;
                isPlaying = false;
                TweenManager.SafeInvoke(onComplete);
                if (autoKill && parent == null)
                {
                    Despawn();
                }
            }
        }

        internal float EasedFraction(float at)
        {
            return EaseManager.Evaluate(easeType, customEase, at, duration, easeOvershootOrAmplitude);
        }

        /// <summary>Reads the start values the first time the tween runs. False kills the tween.</summary>
        internal virtual bool Startup()
        {
            return true;
        }

        /// <summary>Applies the tween at this elapsed time. False (a failed setter) kills the tween.</summary>
        internal abstract bool ApplyPosition(float at, bool completes, bool withCallbacks);

        private bool TargetDestroyed()
        {
            return target is UnityEngine.Object unityObject && unityObject == null;
        }
    }

    public abstract class Tweener : Tween
    {
        /// <summary>
        /// Every tweener starts with OutQuad here, whereas DOTween gives new tweeners
        /// DOTween.defaultEaseType, which is OutQuad only until it is changed.
        /// </summary>
        internal Tweener() : base(Ease.OutQuad)
        {
        }
    }

    /// <summary>A tweener of one value: reads its start through the getter at startup and writes through the setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly Func<T, T, float, T> _interpolate;
        private readonly T _endValue;
        private T _startValue;

        public ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> interpolate)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _interpolate = interpolate;
            this.duration = Math.Max(0f, duration);
        }

        internal override bool Startup()
        {
            try
            {
                _startValue = _getter();
                return true;
            }
            catch (Exception e)
            {
                TweenManager.LogSafeMode("getter", e);
                return false;
            }
        }

        internal override bool ApplyPosition(float at, bool completes, bool withCallbacks)
        {
            float eased = completes ? 1f : EasedFraction(at);
            try
            {
                _setter(_interpolate(_startValue, _endValue, eased));
                return true;
            }
            catch (Exception e)
            {
                TweenManager.LogSafeMode("setter", e);
                return false;
            }
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float Start;
            public int Order;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Fired;
        }

        private readonly List<Item> _items = new List<Item>();
        private List<Item> _ordered;
        private float _lastTweenInsertTime;

        internal Sequence() : base(Ease.Linear)
        {
        }

        public Sequence Append(Tween t)
        {
            return InsertTween(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return InsertTween(_lastTweenInsertTime, t);
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            if (callback != null && CanBuild())
            {
                _items.Add(new Item { Start = duration, Order = _items.Count, Callback = callback });
                _ordered = null;
            }

            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            if (CanBuild())
            {
                duration += Math.Max(0f, interval);
            }

            return this;
        }

        private Sequence InsertTween(float atPosition, Tween t)
        {
            if (t == null || !t.active || t.parent != null || t == this || t.startupDone || !CanBuild())
            {
                return this;
            }

            TweenManager.Remove(t);
            t.parent = this;
            t.isPlaying = false;
            _items.Add(new Item { Start = atPosition, Order = _items.Count, Tween = t });
            _ordered = null;
            _lastTweenInsertTime = atPosition;
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }

        // A sequence can only be built before it starts running, as in DOTween.
        private bool CanBuild()
        {
            return active && !startupDone;
        }

        internal override bool ApplyPosition(float at, bool completes, bool withCallbacks)
        {
            float eased = completes ? duration : EasedFraction(at) * duration;
            _ordered ??= _items.OrderBy(x => x.Start).ThenBy(x => x.Order).ToList();
            foreach (var item in _ordered)
            {
                if (!active)
                {
                    return true;
                }

                if (!completes && eased < item.Start)
                {
                    continue;
                }

                if (item.Callback != null)
                {
                    if (!item.Fired)
                    {
                        item.Fired = true;
                        if (withCallbacks)
                        {
                            TweenManager.SafeInvoke(item.Callback);
                        }
                    }

                    continue;
                }

                Tween nested = item.Tween;
                if (nested.active && !nested.isComplete)
                {
                    float local = completes ? nested.duration : Math.Clamp(eased - item.Start, 0f, nested.duration);
                    nested.Goto(local, withCallbacks);
                }
            }

            return true;
        }

        internal override void OnDespawn()
        {
            foreach (var item in _items)
            {
                if (item.Tween != null && item.Tween.active)
                {
                    item.Tween.parent = null;
                    item.Tween.Despawn();
                }
            }
        }
    }
}
