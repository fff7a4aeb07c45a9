// Stand-in for DOTween's shortcut extensions (DG.Tweening DO* methods): tweens on Transform, RectTransform, UI, TMP and audio targets.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- Transform: position ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Shortcut(target, () => target.position, x => target.position = Snap(x, snapping), endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Shortcut(target, () => target.localPosition, x => target.localPosition = Snap(x, snapping), endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcut(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, Snap(y, snapping), p.z);
            }, endValue, duration, LerpFloat);
        }

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, () => target.position, x => target.position = Snap(x, snapping), endValue, jumpPower, numJumps, duration);
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, () => target.localPosition, x => target.localPosition = Snap(x, snapping), endValue, jumpPower, numJumps, duration);
        }

        /// <summary>Moves through the waypoints (after the current position) at constant speed; every path type is followed as straight segments.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            Vector3[] points = path ?? new Vector3[0];
            Vector3[] route = null;
            float[] lengths = null;
            var tweener = new ValueTweener<float>(() =>
            {
                route = new Vector3[points.Length + 1];
                route[0] = target.position;
                Array.Copy(points, 0, route, 1, points.Length);
                lengths = new float[route.Length];
                for (int i = 1; i < route.Length; i++)
                {
                    lengths[i] = lengths[i - 1] + Vector3.Distance(route[i - 1], route[i]);
                }

                return 0f;
            }, t => target.position = PointOnPath(route, lengths, t), 1f, duration, LerpFloat);
            tweener.target = target;
            return TweenManager.Add(tweener);
        }

        // ---- Transform: rotation ----

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.rotation, x => target.rotation = x, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.localRotation, x => target.localRotation = x, endValue, duration, mode);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return Shortcut(target, () => target.rotation, x => target.rotation = x, endValue, duration, Quaternion.SlerpUnclamped);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return Shortcut(target, () => target.localRotation, x => target.localRotation = x, endValue, duration, Quaternion.SlerpUnclamped);
        }

        /// <summary>Punches the local rotation (in Euler degrees) and swings back to where it was.</summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Tweener tweener = Shortcut(target, () => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x), punch, duration,
                (start, p, t) => start + p * Punch(t, vibrato, elasticity));
            return tweener.SetEase(Ease.Linear);
        }

        // ---- Transform: scale ----

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Shortcut(target, () => target.localScale, x => target.localScale = x, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Shortcut(target, () => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(s.x, y, s.z);
            }, endValue, duration, LerpFloat);
        }

        /// <summary>Punches the local scale and bounces back to where it was.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Tweener tweener = Shortcut(target, () => target.localScale, x => target.localScale = x, punch, duration,
                (start, p, t) => start + p * Punch(t, vibrato, elasticity));
            return tweener.SetEase(Ease.Linear);
        }

        // ---- RectTransform, UI, TMP, audio ----

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcut(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                target.anchoredPosition = new Vector2(Snap(x, snapping), p.y);
            }, endValue, duration, LerpFloat);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Shortcut(target, () => target.color, x => target.color = x, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Shortcut(target, () => target.fillAmount, x => target.fillAmount = x, Math.Clamp(endValue, 0f, 1f), duration, LerpFloat);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Shortcut(target, () => target.alpha, x => target.alpha = x, endValue, duration, LerpFloat);
        }

        public static Tweener DOColor(this TextMeshProUGUI target, Color endValue, float duration)
        {
            return Shortcut(target, () => target.color, x => target.color = x, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener DOPitch(this AudioSource target, float endValue, float duration)
        {
            return Shortcut(target, () => target.pitch, x => target.pitch = x, endValue, duration, LerpFloat);
        }

        // ---- any component ----

        /// <summary>Kills the tweens whose target is this component. Returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>Completes the tweens whose target is this component. Returns how many.</summary>
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return DOTween.Complete(target, withCallbacks);
        }

        /// <summary>True if a live tween has this component as its target.</summary>
        public static bool IsTweening(this Component target)
        {
            return DOTween.IsTweening(target);
        }

        // ---- helpers ----

        private static Tweener Shortcut<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> interpolate)
        {
            var tweener = new ValueTweener<T>(getter, setter, endValue, duration, interpolate);
            tweener.target = target;
            return TweenManager.Add(tweener);
        }

        private static Tweener Rotate(Transform target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue,
            float duration, RotateMode mode)
        {
            switch (mode)
            {
                case RotateMode.FastBeyond360:
                    // Euler angles are interpolated as numbers, so a 180-degree add turns the long way if asked.
                    return Shortcut(target, () => getter().eulerAngles, x => setter(Quaternion.Euler(x)), endValue, duration,
                        Vector3.LerpUnclamped);
                case RotateMode.WorldAxisAdd:
                    return Shortcut(target, getter, setter, Quaternion.Euler(endValue), duration,
                        (start, add, t) => Quaternion.Euler(endValue * t) * start);
                case RotateMode.LocalAxisAdd:
                    return Shortcut(target, getter, setter, Quaternion.Euler(endValue), duration,
                        (start, add, t) => start * Quaternion.Euler(endValue * t));
                default:
                    return Shortcut(target, getter, setter, Quaternion.Euler(endValue), duration, Quaternion.SlerpUnclamped);
            }
        }

        // DOJump returns a sequence, as in DOTween: one linear tween inside, so SetEase on the sequence eases the whole jump.
        private static Sequence Jump(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue,
            float jumpPower, int numJumps, float duration)
        {
            int jumps = Math.Max(1, numJumps);
            var jump = new ValueTweener<Vector3>(getter, setter, endValue, duration, (start, end, t) =>
            {
                Vector3 p = Vector3.LerpUnclamped(start, end, t);
                float inJump = t * jumps - (float)Math.Floor(t * jumps);
                if (t >= 1f)
                {
                    inJump = 0f;
                }

                // Each hop adds the parabola 4u(1-u) times jumpPower: with 2 jumps at t = 0.25, u
                // is 0.5 and y rises by exactly jumpPower. DOTween instead runs a separate
                // relative Y tween that yoyos with OutQuad.
                p.y += jumpPower * 4f * inJump * (1f - inJump);
                return p;
            });
            jump.target = target;
            jump.SetEase(Ease.Linear);
            TweenManager.Add(jump);

            Sequence sequence = DOTween.Sequence().Append(jump);
            sequence.target = target;
            return sequence;
        }

        // A decaying oscillation from 0 through 1 back to 0; elasticity scales the swings past the start.
        private static float Punch(float t, int vibrato, float elasticity)
        {
            if (t <= 0f || t >= 1f)
            {
                return 0f;
            }

            // The punch is one sine with vibrato half-waves shrinking linearly to zero; vibrato 10
            // gives five swings out and five back. DOTween instead builds a punch from a chain of
            // waypoint tweens.
            float swing = (float)Math.Sin(t * Math.PI * Math.Max(1, vibrato));
            if (swing < 0f)
            {
                swing *= Math.Clamp(elasticity, 0f, 1f);
            }

            return swing * (1f - t);
        }

        private static Vector3 PointOnPath(Vector3[] route, float[] lengths, float t)
        {
            if (route == null || route.Length == 0)
            {
                return Vector3.zero;
            }

            float total = lengths[lengths.Length - 1];
            if (route.Length == 1 || total <= 0f)
            {
                return route[route.Length - 1];
            }

            float distance = Math.Clamp(t, 0f, 1f) * total;
            for (int i = 1; i < route.Length; i++)
            {
                if (distance <= lengths[i] || i == route.Length - 1)
                {
                    float segment = lengths[i] - lengths[i - 1];
                    float local = segment > 0f ? (distance - lengths[i - 1]) / segment : 1f;
                    return Vector3.LerpUnclamped(route[i - 1], route[i], local);
                }
            }

            return route[route.Length - 1];
        }

        private static float LerpFloat(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        private static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }

        private static Vector3 Snap(Vector3 value, bool snapping)
        {
            return snapping ? new Vector3(Snap(value.x, true), Snap(value.y, true), Snap(value.z, true)) : value;
        }
    }
}
