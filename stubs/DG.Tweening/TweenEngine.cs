// Stand-in for DOTween: the tween manager. The engine loop calls Step once per frame (after coroutines, before
// LateUpdate) and Reset when the world is reset; it keeps the list of tweens that are not nested in a sequence.
using System.Collections.Generic;

namespace DG.Tweening.Core
{
    public static class TweenEngine
    {
        static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>Advances every playing tween: deltaTime for normal tweens, unscaledDeltaTime for SetUpdate(true) ones.</summary>
        public static void Step(float deltaTime, float unscaledDeltaTime)
        {
            if (tweens.Count == 0) return;
            var snapshot = tweens.ToArray();   // tweens created during this step start on the next one
            foreach (var t in snapshot)
            {
                if (!t.active || t.parent != null) continue;
                if (t.target != null && Tween.IsDestroyed(t.target))
                {
                    t.KillInternal();          // the target was destroyed: killed quietly
                    continue;
                }
                if (!t.isPlaying) continue;
                t.Update(t.unscaled ? unscaledDeltaTime : deltaTime);
            }
            Prune();
        }

        /// <summary>Kills every tween without firing any callback.</summary>
        public static void Reset()
        {
            var snapshot = tweens.ToArray();
            tweens.Clear();
            foreach (var t in snapshot) t.KillInternal();
        }

        internal static void Register(Tween t) { tweens.Add(t); }

        internal static void Unregister(Tween t) { tweens.Remove(t); }

        /// <summary>The live tweens that are not nested, in creation order.</summary>
        internal static List<Tween> Live()
        {
            Prune();
            return new List<Tween>(tweens);
        }

        static void Prune() { tweens.RemoveAll(t => !t.active || t.parent != null); }
    }
}
