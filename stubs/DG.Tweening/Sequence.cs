// Stand-in for DOTween: Sequence, a timeline of nested tweens, intervals and callbacks. Nested tweens leave the
// global list and are driven by the sequence: each starts at its place (capturing its start value then) and
// fires its own callbacks. Once started or nested, a sequence refuses further additions, as DOTween does.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
            public int order;
        }

        readonly List<Item> items = new List<Item>();
        List<Item> sorted;
        float timelineEnd;
        float lastInsertTime;
        bool locked;

        internal Sequence() : base(Ease.Linear) { }

        internal override float CycleDuration { get { return timelineEnd; } }

        internal override void Startup() { locked = true; }

        internal override void KillInternal()
        {
            base.KillInternal();
            foreach (var item in items)
                if (item.tween != null && item.tween.active) item.tween.KillInternal();
        }

        // ---- building ----

        bool CanChange(string what)
        {
            if (!active)
            {
                UnityEngine.Debug.LogWarning("DOTween: " + what + " ignored, the Sequence has been killed");
                return false;
            }
            if (locked || parent != null)
            {
                UnityEngine.Debug.LogWarning("DOTween: " + what + " ignored, a Sequence can't be changed once it has started or is nested");
                return false;
            }
            return true;
        }

        bool CanNest(Tween t, string what)
        {
            if (!CanChange(what)) return false;
            if (t == null || !t.active)
            {
                UnityEngine.Debug.LogWarning("DOTween: " + what + " ignored, the tween is null or has been killed");
                return false;
            }
            if (t.parent != null)
            {
                UnityEngine.Debug.LogWarning("DOTween: " + what + " ignored, the tween is already nested in a Sequence");
                return false;
            }
            for (Sequence s = this; s != null; s = s.parent)
            {
                if (ReferenceEquals(s, t))
                {
                    UnityEngine.Debug.LogWarning("DOTween: " + what + " ignored, a Sequence can't contain itself");
                    return false;
                }
            }
            return true;
        }

        static double NestedLength(Tween t)
        {
            return t.TotalDuration;
        }

        internal void DoInsert(float atPosition, Tween t, string what)
        {
            if (!CanNest(t, what)) return;
            TweenEngine.Unregister(t);
            t.parent = this;
            t.isPlaying = false;
            if (t.loops < 0) t.loops = 1;
            float at = atPosition + t.delay;
            t.delay = 0f;
            t.delayElapsed = 0f;
            var nested = t as Sequence;
            if (nested != null) nested.locked = true;
            items.Add(new Item { at = at, tween = t, order = items.Count });
            sorted = null;
            float end = at + (float)NestedLength(t);
            if (end > timelineEnd) timelineEnd = end;
            lastInsertTime = atPosition;
        }

        internal void DoAppend(Tween t) { DoInsert(timelineEnd, t, "Append"); }

        internal void DoJoin(Tween t) { DoInsert(lastInsertTime, t, "Join"); }

        internal void DoPrepend(Tween t)
        {
            if (!CanNest(t, "Prepend")) return;
            Shift(t.delay + (float)NestedLength(t));
            DoInsert(0f, t, "Prepend");
        }

        internal void DoAppendInterval(float interval)
        {
            if (!CanChange("AppendInterval")) return;
            lastInsertTime = timelineEnd;
            timelineEnd += Math.Max(0f, interval);
        }

        internal void DoPrependInterval(float interval)
        {
            if (!CanChange("PrependInterval")) return;
            Shift(Math.Max(0f, interval));
        }

        internal void DoInsertCallback(float atPosition, TweenCallback callback, string what)
        {
            if (!CanChange(what)) return;
            if (callback == null) return;
            if (atPosition < 0f) atPosition = 0f;
            items.Add(new Item { at = atPosition, callback = callback, order = items.Count });
            sorted = null;
            if (atPosition > timelineEnd) timelineEnd = atPosition;
        }

        internal void DoAppendCallback(TweenCallback callback) { DoInsertCallback(timelineEnd, callback, "AppendCallback"); }

        void Shift(float by)
        {
            foreach (var item in items) item.at += by;
            timelineEnd += by;
            lastInsertTime += by;
            sorted = null;
        }

        // ---- playing ----

        List<Item> Sorted
        {
            get
            {
                if (sorted == null)
                {
                    sorted = new List<Item>(items);
                    sorted.Sort((a, b) => a.at != b.at ? a.at.CompareTo(b.at) : a.order.CompareTo(b.order));
                }
                return sorted;
            }
        }

        float Timeline(int loop, float pos)
        {
            float d = timelineEnd;
            if (d <= 0f) return 0f;
            float x = (loopType == LoopType.Yoyo && (loop & 1) == 1) ? d - pos : pos;
            if (ease != Ease.Linear)
            {
                x = EaseFunctions.Evaluate(ease, x / d, overshoot) * d;
                if (x < 0f) x = 0f;
                if (x > d) x = d;
            }
            return x;
        }

        internal override void ApplyMove(int prevLoop, float prevPos, int newLoop, float newPos, CallbackMode mode, bool forward)
        {
            float d = timelineEnd;
            if (d <= 0f || prevLoop == newLoop)
            {
                Run(Timeline(prevLoop, prevPos), Timeline(newLoop, newPos), mode, forward);
                return;
            }
            if (newLoop > prevLoop)
            {
                if (newLoop - prevLoop > 3) prevLoop = newLoop - 2; // a huge jump: skip whole middle loops
                Run(Timeline(prevLoop, prevPos), Timeline(prevLoop, d), mode, forward);
                for (int loop = prevLoop + 1; loop <= newLoop && active; loop++)
                {
                    float endPrev = Timeline(loop - 1, d), startThis = Timeline(loop, 0f);
                    if (endPrev != startThis) Run(endPrev, startThis, CallbackMode.Silent, startThis > endPrev);
                    if (!active) return;
                    Run(startThis, Timeline(loop, loop == newLoop ? newPos : d), mode, forward);
                }
            }
            else
            {
                if (prevLoop - newLoop > 3) prevLoop = newLoop + 2;
                Run(Timeline(prevLoop, prevPos), Timeline(prevLoop, 0f), mode, forward);
                for (int loop = prevLoop - 1; loop >= newLoop && active; loop--)
                {
                    float startNext = Timeline(loop + 1, 0f), endThis = Timeline(loop, d);
                    if (startNext != endThis) Run(startNext, endThis, CallbackMode.Silent, endThis > startNext);
                    if (!active) return;
                    Run(endThis, Timeline(loop, loop == newLoop ? newPos : 0f), mode, forward);
                }
            }
        }

        /// <summary>Moves every nested element from timeline time 'from' to 'to'.</summary>
        void Run(float from, float to, CallbackMode mode, bool overallForward)
        {
            bool forward = to > from || (to == from && overallForward);
            var list = Sorted;
            if (forward)
            {
                for (int i = 0; i < list.Count && active; i++)
                {
                    var item = list[i];
                    if (item.callback != null)
                    {
                        if (!item.fired && to >= item.at)
                        {
                            item.fired = true;
                            if (mode == CallbackMode.All) Fire(item.callback);
                        }
                        continue;
                    }
                    var t = item.tween;
                    if (!t.active || t.isComplete || to < item.at) continue;
                    t.MoveTo(Math.Min((double)to - item.at, t.TotalDuration), mode, false);
                }
            }
            else
            {
                for (int i = list.Count - 1; i >= 0 && active; i--)
                {
                    var item = list[i];
                    if (item.callback != null)
                    {
                        if (item.fired && (to < item.at || to <= 0f)) item.fired = false;
                        continue;
                    }
                    var t = item.tween;
                    if (!t.active || !t.startupDone) continue;
                    if (t.fullPos <= 0 && !t.isComplete) continue;
                    double local = Math.Max(0.0, (double)to - item.at);
                    if (local >= t.fullPos && !(t.CycleDuration <= 0f && local <= 0)) continue;
                    t.MoveTo(local, mode == CallbackMode.All ? CallbackMode.All : CallbackMode.Silent, true);
                }
            }
        }
    }
}
