// Stand-in for DOTween: Tween, the base of tweens and sequences. It holds the clock logic shared by both:
// delay, loops, direction, completion, auto-kill and the OnStart/OnUpdate/OnStepComplete/OnComplete callbacks.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>
    /// Settings and state here are internal fields only, unlike DOTween's Tween, which also exposes
    /// public members such as id and timeScale, so code that sets those fields directly has nothing
    /// to bind to in this stub.
    /// </summary>
    public abstract class Tween
    {
        // ---- settings ----
        internal object target;
        internal float delay;
        internal int loops = 1;                       // -1 = infinite
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;
        internal float overshoot = EaseFunctions.DefaultOvershoot;
        internal bool autoKill = true;
        internal bool unscaled;                       // SetUpdate(true)
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;

        // ---- state ----
        internal bool active = true;                  // false once killed
        internal bool isPlaying = true;               // tweens autoplay
        internal bool isBackwards;
        internal bool isComplete;
        internal bool startupDone;                    // start values captured
        internal bool playedOnce;                     // OnStart fired
        internal float delayElapsed;
        internal double fullPos;                      // position including loops, delay excluded
        internal Sequence parent;                     // set when nested in a sequence
        int moveVersion;

        internal Tween(Ease defaultEase)
        {
            ease = defaultEase;
            TweenEngine.Register(this);
        }

        /// <summary>Length of one loop.</summary>
        internal abstract float CycleDuration { get; }

        /// <summary>Captures start values (tweeners) or locks the timeline (sequences).</summary>
        internal abstract void Startup();

        /// <summary>Applies the move from (prevLoop, prevPos) to (newLoop, newPos) to the animated values.</summary>
        internal abstract void ApplyMove(int prevLoop, float prevPos, int newLoop, float newPos, CallbackMode mode, bool forward);

        internal double TotalDuration
        {
            get { return loops < 0 ? double.PositiveInfinity : (double)CycleDuration * loops; }
        }

        internal bool IsAlive { get { return active; } }

        // ---- moving on the clock ----

        /// <summary>One frame for a tween that is not nested.</summary>
        internal void Update(float dt)
        {
            if (!isBackwards)
            {
                if (isComplete) { isPlaying = false; return; }
                if (delayElapsed < delay)
                {
                    delayElapsed += dt;
                    if (delayElapsed < delay) return;
                    dt = delayElapsed - delay;
                    delayElapsed = delay;
                }
            }
            else if (fullPos <= 0 && startupDone) { isPlaying = false; return; }

            MoveTo(isBackwards ? fullPos - dt : fullPos + dt, CallbackMode.All, isBackwards);
            if (!active) return;
            if (!isBackwards && isComplete)
            {
                isPlaying = false;
                if (autoKill) KillInternal();
            }
            else if (isBackwards && fullPos <= 0)
            {
                isPlaying = false;
            }
        }

        /// <summary>Moves the tween to a position (loops included, delay excluded), firing callbacks per mode.</summary>
        internal void MoveTo(double to, CallbackMode mode, bool rewind)
        {
            if (!active) return;
            int version = ++moveVersion;
            bool forward = !rewind && to >= fullPos;

            if (!startupDone)
            {
                startupDone = true;
                Startup();
                if (Interrupted(version)) return;
            }
            if (forward && !playedOnce && mode == CallbackMode.All)
            {
                playedOnce = true;
                Fire(onStart);
                if (Interrupted(version)) return;
            }

            double total = TotalDuration;
            if (to < 0) to = 0;
            if (to > total) to = total;
            double from = fullPos;
            int prevLoop, newLoop;
            float prevPos, newPos;
            Decompose(from, out prevLoop, out prevPos);
            Decompose(to, out newLoop, out newPos);

            bool wasComplete = isComplete;
            fullPos = to;
            if (CycleDuration <= 0f) isComplete = forward;
            else isComplete = loops >= 0 && to >= total;

            ApplyMove(prevLoop, prevPos, newLoop, newPos, mode, forward);
            if (Interrupted(version)) return;

            if (mode == CallbackMode.All && onUpdate != null)
            {
                Fire(onUpdate);
                if (Interrupted(version)) return;
            }
            if (forward && mode != CallbackMode.Silent && onStepComplete != null)
            {
                long steps = Math.Min(CompletedCycles(to, isComplete) - CompletedCycles(from, wasComplete), 100);
                for (long i = 0; i < steps; i++)
                {
                    Fire(onStepComplete);
                    if (Interrupted(version)) return;
                }
            }
            if (isComplete && !wasComplete && mode != CallbackMode.Silent) Fire(onComplete);
        }

        bool Interrupted(int version) { return !active || version != moveVersion; }

        void Decompose(double x, out int loop, out float pos)
        {
            float d = CycleDuration;
            if (d <= 0f) { loop = 0; pos = 0f; return; }
            if (loops >= 0 && x >= (double)d * loops)
            {
                loop = Math.Max(loops - 1, 0);
                pos = d;
                return;
            }
            double q = Math.Floor(x / d);
            if (q > int.MaxValue - 1) q = int.MaxValue - 1;
            loop = (int)q;
            pos = (float)(x - q * d);
            if (pos < 0f) pos = 0f;
            if (pos > d) pos = d;
        }

        long CompletedCycles(double x, bool complete)
        {
            float d = CycleDuration;
            if (d <= 0f) return complete ? Math.Max(loops, 1) : 0;
            if (loops >= 0 && x >= (double)d * loops) return loops;
            return (long)Math.Floor(x / d);
        }

        // ---- control (used by TweenExtensions and DOTween) ----

        internal bool IsControllable { get { return active && parent == null; } }

        internal void DoComplete(bool withCallbacks)
        {
            if (!IsControllable || loops < 0) return;
            delayElapsed = delay;
            isBackwards = false;
            if (!isComplete) MoveTo(TotalDuration, withCallbacks ? CallbackMode.All : CallbackMode.Goto, false);
            if (!active) return;
            if (isComplete)
            {
                isPlaying = false;
                if (autoKill) KillInternal();
            }
        }

        internal void DoRestart(bool includeDelay, float changeDelayTo)
        {
            if (!IsControllable) return;
            if (changeDelayTo >= 0f) delay = changeDelayTo;
            if (startupDone) MoveTo(0, CallbackMode.Silent, true);
            if (!active) return;
            fullPos = 0;
            isComplete = false;
            isBackwards = false;
            delayElapsed = includeDelay ? 0f : delay;
            isPlaying = true;
        }

        internal void DoGoto(float to, bool andPlay)
        {
            if (!IsControllable) return;
            delayElapsed = delay;
            double target = to < 0f ? 0 : to;
            MoveTo(target, CallbackMode.Goto, target < fullPos);
            if (!active) return;
            isPlaying = andPlay;
        }

        internal virtual void KillInternal()
        {
            active = false;
            isPlaying = false;
        }

        // ---- helpers ----

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("DOTween: an error inside a tween callback was caught > " + e);
            }
        }

        internal static bool IsDestroyed(object o)
        {
            var unityObject = o as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }
    }

    /// <summary>Which callbacks a move fires.</summary>
    internal enum CallbackMode
    {
        /// <summary>Normal play: every callback.</summary>
        All,
        /// <summary>Goto/Complete: OnStepComplete and OnComplete only, no sequence callbacks.</summary>
        Goto,
        /// <summary>Rewinds: nothing.</summary>
        Silent
    }
}
