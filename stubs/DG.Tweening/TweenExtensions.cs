// Stand-in for DOTween: the control calls on a tween or sequence (Kill, Complete, Restart, Play, Pause,
// PlayBackwards, SmoothRewind, Goto), its queries (IsActive, IsPlaying, IsComplete, Duration, Elapsed) and
// WaitForCompletion for coroutines. Calls on null, killed or nested tweens do nothing, as in DOTween.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>Kills the tween; with complete=TRUE it is first sent to its end (firing OnComplete).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.IsControllable) return;
            if (complete) t.DoComplete(false);
            if (t.active) t.KillInternal();
        }

        /// <summary>Sends the tween to its end (no effect with infinite loops). Sequence callbacks are skipped.</summary>
        public static void Complete(this Tween t)
        {
            if (t != null) t.DoComplete(false);
        }

        /// <summary>withCallbacks: for sequences, also fire the callbacks inserted on the timeline.</summary>
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t != null) t.DoComplete(withCallbacks);
        }

        /// <summary>Rewinds the tween to its start (silently) and plays it again.</summary>
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t != null) t.DoRestart(includeDelay, changeDelayTo);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.IsControllable) return t;
            t.isPlaying = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t == null || !t.IsControllable) return t;
            t.isPlaying = false;
            return t;
        }

        /// <summary>Plays the tween backwards from where it is to its start.</summary>
        public static void PlayBackwards(this Tween t)
        {
            if (t == null || !t.IsControllable) return;
            t.isBackwards = true;
            t.isPlaying = true;
        }

        /// <summary>Plays the tween backwards from where it is to its start, delays excluded (OnComplete is not fired).</summary>
        public static void SmoothRewind(this Tween t)
        {
            if (t == null || !t.IsControllable) return;
            t.delayElapsed = t.delay;
            t.isBackwards = true;
            t.isPlaying = true;
        }

        /// <summary>Sends the tween to the given position (seconds, loops included, delay excluded).</summary>
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t != null) t.DoGoto(to, andPlay);
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.isComplete;
        }

        /// <summary>Duration without delay; with loops unless includeLoops is FALSE (infinite loops: infinity). 0 for killed tweens.</summary>
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            return includeLoops ? (float)t.TotalDuration : t.CycleDuration;
        }

        /// <summary>Time played, delay excluded; with loops unless includeLoops is FALSE. 0 for killed tweens.</summary>
        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            if (includeLoops) return (float)t.fullPos;
            float d = t.CycleDuration;
            if (d <= 0f) return 0f;
            if (t.isComplete) return d;
            return (float)(t.fullPos - System.Math.Floor(t.fullPos / d) * d);
        }

        /// <summary>For coroutines: waits while the tween is alive and not complete.</summary>
        public static WaitForTweenCompletion WaitForCompletion(this Tween t)
        {
            return new WaitForTweenCompletion(t);
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>What WaitForCompletion returns: a yield instruction that waits while the tween is alive and not complete.</summary>
    public sealed class WaitForTweenCompletion : UnityEngine.CustomYieldInstruction
    {
        readonly Tween tween;

        internal WaitForTweenCompletion(Tween tween) { this.tween = tween; }

        public override bool keepWaiting
        {
            get { return tween != null && tween.active && !tween.isComplete; }
        }
    }
}
