// Stand-in for DOTween: Tweener, a tween that animates one value from a start to an end over a duration,
// and its generic implementation used by DOTween.To and every shortcut (DOMove, DOFade, DOValue...).
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal float duration;

        /// <summary>
        /// Every tweener here starts on OutQuad, while DOTween starts it on
        /// DOTween.defaultEaseType, which is OutQuad unless changed.
        /// </summary>
        internal Tweener(float duration) : base(Ease.OutQuad)
        {
            this.duration = duration < 0f ? 0f : duration;
        }

        internal override float CycleDuration { get { return duration; } }

        /// <summary>Turns the tween into a FROM tween: jumps to the given value now and animates back to the current one.</summary>
        internal abstract void DoFrom();

        /// <summary>Sets the animated value for eased progress factor (loop offset included for Incremental loops).</summary>
        internal abstract void Apply(float factor);

        internal override void ApplyMove(int prevLoop, float prevPos, int newLoop, float newPos, CallbackMode mode, bool forward)
        {
            float t = duration > 0f ? newPos / duration : (isComplete ? 1f : 0f);
            if (loopType == LoopType.Yoyo && (newLoop & 1) == 1) t = 1f - t;
            float factor = EaseFunctions.Evaluate(ease, t, overshoot);
            if (loopType == LoopType.Incremental) factor += newLoop;
            Apply(factor);
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>A tweener over a value of type T read and written through a getter and a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;   // (start, end, factor) -> value; factor may leave 0..1
        Func<T, T> endFromStart;              // for shortcuts whose end depends on the start (DOMoveX, DOFade...)
        T start, end;
        bool faulted;

        internal ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T> endFromStart = null) : base(duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.lerp = lerp;
            this.endFromStart = endFromStart;
            end = endValue;
        }

        bool TargetGone { get { return faulted || (target != null && IsDestroyed(target)); } }

        internal override void Startup()
        {
            if (TargetGone) return;
            try
            {
                start = getter();
                if (endFromStart != null) end = endFromStart(start);
            }
            catch (Exception e) { Fault(e); }
        }

        internal override void DoFrom()
        {
            if (TargetGone) return;
            try
            {
                T current = getter();
                T from = endFromStart != null ? endFromStart(current) : end;
                endFromStart = null;
                start = from;
                end = current;
                startupDone = true;
                setter(start);
            }
            catch (Exception e) { Fault(e); }
        }

        internal override void Apply(float factor)
        {
            if (TargetGone) return;
            try { setter(lerp(start, end, factor)); }
            catch (Exception e) { Fault(e); }
        }

        void Fault(Exception e)
        {
            faulted = true;
            UnityEngine.Debug.LogWarning("DOTween: a tween's target or field could not be read or set, the tween is stopped > " + e.Message);
            if (parent == null) KillInternal();
        }
    }
}
