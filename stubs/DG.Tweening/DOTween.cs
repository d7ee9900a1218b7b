// Stand-in for DOTween: the DOTween static entry points the game uses (To, Sequence) plus the global
// Kill/KillAll/Complete by target.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>A new empty Sequence; it starts playing on the next engine step.</summary>
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(null, getter, setter, endValue, duration, Lerp.Float);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new ValueTweener<int>(null, getter, setter, endValue, duration, Lerp.Int);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new ValueTweener<Vector2>(null, getter, setter, endValue, duration, Lerp.V2);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(null, getter, setter, endValue, duration, Lerp.V3);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new ValueTweener<Color>(null, getter, setter, endValue, duration, Lerp.Col);
        }

        /// <summary>Kills every tween whose target is the given object (completing it first if asked). Returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int count = 0;
            foreach (var t in TweenEngine.Live())
            {
                if (!t.active || !ReferenceEquals(t.target, targetOrId)) continue;
                if (complete) t.DoComplete(false);
                if (t.active) t.KillInternal();
                count++;
            }
            return count;
        }

        /// <summary>Kills every tween (completing them first if asked). Returns how many.</summary>
        public static int KillAll(bool complete = false)
        {
            int count = 0;
            foreach (var t in TweenEngine.Live())
            {
                if (!t.active) continue;
                if (complete) t.DoComplete(false);
                if (t.active) t.KillInternal();
                count++;
            }
            return count;
        }

        /// <summary>Completes every tween whose target is the given object. Returns how many.</summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            if (targetOrId == null) return 0;
            int count = 0;
            foreach (var t in TweenEngine.Live())
            {
                if (!t.active || !ReferenceEquals(t.target, targetOrId) || t.isComplete || t.loops < 0) continue;
                t.DoComplete(withCallbacks);
                count++;
            }
            return count;
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>Unclamped interpolations for the value types tweens animate (factor may leave 0..1 for overshooting eases).</summary>
    internal static class Lerp
    {
        internal static float Float(float a, float b, float f) { return a + (b - a) * f; }

        internal static int Int(int a, int b, float f) { return (int)System.Math.Round(a + (double)(b - a) * f); }

        internal static Vector2 V2(Vector2 a, Vector2 b, float f)
        {
            return new Vector2(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f);
        }

        internal static Vector3 V3(Vector3 a, Vector3 b, float f)
        {
            return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
        }

        internal static Color Col(Color a, Color b, float f)
        {
            return new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f);
        }
    }
}
