// Stand-in for Unity's coroutines and yield instructions: a coroutine runs at once up to its first yield, then
// resumes each frame after Update once its wait is over (null, WaitForSeconds, WaitUntil/WaitWhile,
// a nested IEnumerator or Coroutine, an AsyncOperation, a CustomYieldInstruction such as a tween's WaitForCompletion).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator routine;
        internal object waitingOn;
        internal float waitStart;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Neither instruction has a case in Coroutines.Waiting, so a coroutine yielding them resumes
    /// at the next step after Update, unlike Unity, which resumes at the end of the frame or after
    /// FixedUpdate.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : YieldInstruction, IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        /// <summary>
        /// Progress is only ever 0 or 1 in this stub, unlike Unity, which reports values in between
        /// while loading.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler is called at once when added, even if the operation is not done, and never
        /// again, unlike Unity, which calls it when the operation completes.
        /// </summary>
        public event Action<AsyncOperation> completed { add { value(this); } remove { } }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Reset() { running.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(Coroutine c) { if (c != null) { c.done = true; running.Remove(c); } }
        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in running.Where(c => c.owner == (object)owner && c.routine == routine).ToList()) Stop(c);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running.Where(c => ReferenceEquals(c.owner, owner)).ToList()) Stop(c);
        }
        internal static void StopAll(GameObject go)
        {
            foreach (var c in running.Where(c => ReferenceEquals(c.owner.gameObjectRef, go)).ToList()) Stop(c);
        }

        // Called once a frame, after Update.
        internal static void Step()
        {
            foreach (var c in running.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObjectRef.activeInHierarchy) { Stop(c); continue; }
                if (Waiting(c)) continue;
                Advance(c);
            }
        }

        static bool Waiting(Coroutine c)
        {
            switch (c.waitingOn)
            {
                case WaitForSeconds w: return Time.time - c.waitStart < w.seconds - 1e-5f;
                case CustomYieldInstruction y: return y.keepWaiting;
                case Coroutine other: return !other.done;
                case AsyncOperation op: return !op.isDone;
                default: return false;
            }
        }

        static void Advance(Coroutine c)
        {
            try
            {
                while (!c.done)
                {
                    var top = c.stack.Peek();
                    if (!top.MoveNext())
                    {
                        c.stack.Pop();
                        if (c.stack.Count == 0) { c.done = true; running.Remove(c); return; }
                        continue;
                    }
                    var y = top.Current;
                    if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                    c.waitingOn = y;
                    c.waitStart = Time.time;
                    if (y is CustomYieldInstruction cy && !cy.keepWaiting) continue;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                running.Remove(c);
                EngineLoop.Report(e);
            }
        }
    }
}
