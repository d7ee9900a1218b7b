// Stand-in for DOTween: the chainable settings (SetEase, SetLoops, SetDelay, SetUpdate, SetAutoKill, SetTarget,
// From), the callbacks (OnStart, OnUpdate, OnStepComplete, OnComplete) and the Sequence building calls.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.ease = ease;
            t.overshoot = EaseFunctions.DefaultOvershoot;
            return t;
        }

        /// <summary>overshoot: how far the Back eases go beyond the end (DOTween's default is 1.70158).</summary>
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.ease = ease;
            t.overshoot = overshoot;
            return t;
        }

        /// <summary>loops: -1 for infinite. No effect once the tween has started or is nested.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || !t.active || t.startupDone || t.parent != null) return t;
            t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.active || t.startupDone || t.parent != null) return t;
            t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            t.loopType = loopType;
            return t;
        }

        /// <summary>Waits this many seconds before starting. No effect once the tween has started or is nested.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || !t.active || t.startupDone || t.parent != null) return t;
            t.delay = delay < 0f ? 0f : delay;
            return t;
        }

        /// <summary>isIndependentUpdate: TRUE to run on unscaled time (ignores Time.timeScale).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetAutoKill<T>(this T t) where T : Tween
        {
            return SetAutoKill(t, true);
        }

        /// <summary>FALSE keeps the tween alive once complete, so it can be restarted or rewound.</summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>The object DOKill/DOComplete/DOTween.Kill find the tween by.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.target = target;
            return t;
        }

        /// <summary>Turns the tween into a FROM tween: the target jumps to the given end value now and animates back to its current value.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            if (t == null || !t.active || t.startupDone || t.parent != null) return t;
            t.DoFrom();
            return t;
        }

        // ---- callbacks (each replaces the previous one of its kind) ----

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.onUpdate = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.onComplete = action;
            return t;
        }

        // ---- sequences ----

        /// <summary>Adds the tween at the end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null) s.DoAppend(t);
            return s;
        }

        /// <summary>Adds the tween at the start, pushing everything else later.</summary>
        public static Sequence Prepend(this Sequence s, Tween t)
        {
            if (s != null) s.DoPrepend(t);
            return s;
        }

        /// <summary>Adds the tween at the same time as the previously added tween or interval.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null) s.DoJoin(t);
            return s;
        }

        /// <summary>Adds the tween at the given time of the sequence.</summary>
        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null) s.DoInsert(atPosition, t, "Insert");
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null) s.DoAppendInterval(interval);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (s != null) s.DoPrependInterval(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null) s.DoAppendCallback(callback);
            return s;
        }

        /// <summary>Calls the callback when the sequence reaches the given time.</summary>
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s != null) s.DoInsertCallback(atPosition, callback, "InsertCallback");
            return s;
        }
    }
}
