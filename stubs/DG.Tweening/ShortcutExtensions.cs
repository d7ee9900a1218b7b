// Stand-in for DOTween: the Transform shortcuts (move, scale, rotate, punch) and the Component-wide
// DOKill/DOComplete. Each shortcut's target is its Transform, so DOKill/DOComplete on it find the tween.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- move ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector3>(target, () => target.position, SnapV3(v => target.position = v, snapping),
                endValue, duration, Lerp.V3);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector3>(target, () => target.position, SnapV3(v => target.position = v, snapping),
                default(Vector3), duration, Lerp.V3, s => new Vector3(endValue, s.y, s.z));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector3>(target, () => target.position, SnapV3(v => target.position = v, snapping),
                default(Vector3), duration, Lerp.V3, s => new Vector3(s.x, endValue, s.z));
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector3>(target, () => target.position, SnapV3(v => target.position = v, snapping),
                default(Vector3), duration, Lerp.V3, s => new Vector3(s.x, s.y, endValue));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector3>(target, () => target.localPosition, SnapV3(v => target.localPosition = v, snapping),
                endValue, duration, Lerp.V3);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector3>(target, () => target.localPosition, SnapV3(v => target.localPosition = v, snapping),
                default(Vector3), duration, Lerp.V3, s => new Vector3(endValue, s.y, s.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector3>(target, () => target.localPosition, SnapV3(v => target.localPosition = v, snapping),
                default(Vector3), duration, Lerp.V3, s => new Vector3(s.x, endValue, s.z));
        }

        // ---- scale ----

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v,
                endValue, duration, Lerp.V3);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v,
                default(Vector3), duration, Lerp.V3, s => new Vector3(endValue, s.y, s.z));
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v,
                default(Vector3), duration, Lerp.V3, s => new Vector3(s.x, endValue, s.z));
        }

        // ---- rotate ----

        /// <summary>Rotates the world rotation to (or, with the AxisAdd modes, by) the given euler angles.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, () => target.rotation, q => target.rotation = q);
        }

        /// <summary>Rotates the local rotation to (or, with the AxisAdd modes, by) the given euler angles.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, () => target.localRotation, q => target.localRotation = q);
        }

        static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode,
            DOGetter<Quaternion> getRotation, DOSetter<Quaternion> setRotation)
        {
            switch (mode)
            {
                case RotateMode.LocalAxisAdd:
                    return new ValueTweener<Quaternion>(target, getRotation, setRotation, default(Quaternion), duration,
                        (start, unused, f) => start * Quaternion.Euler(Scale(endValue, f)));
                case RotateMode.WorldAxisAdd:
                    return new ValueTweener<Quaternion>(target, getRotation, setRotation, default(Quaternion), duration,
                        (start, unused, f) => Quaternion.Euler(Scale(endValue, f)) * start);
                case RotateMode.FastBeyond360:
                    return new ValueTweener<Vector3>(target, () => getRotation().eulerAngles, v => setRotation(Quaternion.Euler(v)),
                        endValue, duration, Lerp.V3);
                default:
                    // shortest way: each axis turns by at most 180 degrees
                    return new ValueTweener<Vector3>(target, () => getRotation().eulerAngles, v => setRotation(Quaternion.Euler(v)),
                        endValue, duration, Lerp.V3,
                        s => new Vector3(s.x + DeltaAngle(s.x, endValue.x), s.y + DeltaAngle(s.y, endValue.y), s.z + DeltaAngle(s.z, endValue.z)));
            }
        }

        // ---- punch: a damped oscillation away from the start value that ends back on it ----

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return new ValueTweener<Vector3>(target, () => target.localPosition, SnapV3(v => target.localPosition = v, snapping),
                default(Vector3), duration, PunchLerp(punch, duration, vibrato, elasticity));
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v,
                default(Vector3), duration, PunchLerp(punch, duration, vibrato, elasticity));
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return new ValueTweener<Vector3>(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v),
                default(Vector3), duration, PunchLerp(punch, duration, vibrato, elasticity));
        }

        /// <summary>
        /// Each swing here is a half sine arc, with the amplitude shrinking swing by swing. DOTween
        /// instead builds its punch as straight moves through a row of computed waypoints.
        /// </summary>
        static Func<Vector3, Vector3, float, Vector3> PunchLerp(Vector3 punch, float duration, int vibrato, float elasticity)
        {
            int swings = Math.Max(1, (int)(vibrato * duration + 0.5f));
            float elastic = Mathf.Clamp01(elasticity);
            return (start, unused, f) =>
            {
                float k = Punch(f, swings, elastic);
                return new Vector3(start.x + punch.x * k, start.y + punch.y * k, start.z + punch.z * k);
            };
        }

        /// <summary>0 at the start and the end; swings alternate direction (the backward ones scaled by elasticity) and fade out.</summary>
        static float Punch(float t, int swings, float elasticity)
        {
            if (t <= 0f || t >= 1f) return 0f;
            float x = t * swings;
            int swing = Math.Min((int)x, swings - 1);
            float local = x - swing;
            float amplitude = 1f - (float)swing / swings;
            if ((swing & 1) == 1) amplitude *= -elasticity;
            return amplitude * (float)Math.Sin(local * Math.PI);
        }

        // ---- every Component ----

        /// <summary>Kills every tween whose target is this component (completing them first if asked). Returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>Completes every tween whose target is this component. Returns how many.</summary>
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return DOTween.Complete(target, withCallbacks);
        }

        // ---- helpers ----

        internal static DOSetter<Vector3> SnapV3(DOSetter<Vector3> setter, bool snapping)
        {
            if (!snapping) return setter;
            return v => setter(new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)));
        }

        internal static DOSetter<Vector2> SnapV2(DOSetter<Vector2> setter, bool snapping)
        {
            if (!snapping) return setter;
            return v => setter(new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)));
        }

        internal static DOSetter<float> SnapF(DOSetter<float> setter, bool snapping)
        {
            if (!snapping) return setter;
            return v => setter((float)Math.Round(v));
        }

        static Vector3 Scale(Vector3 v, float f) { return new Vector3(v.x * f, v.y * f, v.z * f); }

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }
}
