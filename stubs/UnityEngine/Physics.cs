// Stand-in for Unity's 3D physics: a Rigidbody's velocity moves its object each frame (no gravity, no collision
// response); sphere and box colliders answer overlap and ray queries by layer; OnTriggerEnter is sent when two
// colliders start to overlap (one a trigger, one with a Rigidbody). Physics2D has no colliders here: it hits nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> all = new List<Rigidbody>();
        public Rigidbody() { all.Add(this); }

        [field: NonSerialized] public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool detectCollisions { get; set; } = true;

        // A sleeping body is at rest until something sets its velocity.
        public void Sleep() { velocity = Vector3.zero; }
    }

    public abstract class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();
        protected Collider() { all.Add(this); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public Bounds bounds
        {
            // Unity gives the world-space box that fits the collider's shape, but here it is the
            // cube around the bounding sphere, which is wider for a box: a unit cube at scale 1
            // gives sides of about 1.73 instead of 1.
            get { var r = BoundingRadius(); return new Bounds(WorldCenter(), Vector3.one * (2f * r)); }
        }

        internal abstract Vector3 WorldCenter();
        /// <summary>The radius of a sphere round WorldCenter that holds the whole collider.</summary>
        internal abstract float BoundingRadius();
        /// <summary>The point of the collider (surface or inside) nearest to p.</summary>
        internal abstract Vector3 ClosestPoint(Vector3 p);
        /// <summary>Where a ray from outside enters the collider (distance along the normalized ray).</summary>
        internal abstract bool Intersect(Ray ray, out float distance, out Vector3 normal);

        internal bool Live { get { return !destroyed && enabled && gameObjectRef != null && gameObjectRef.activeInHierarchy; } }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Vector3 WorldCenter() { return transform.TransformPoint(center); }

        internal override float BoundingRadius()
        {
            var s = transform.lossyScale;
            return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 c = WorldCenter(), d = p - c;
            float r = BoundingRadius(), m = d.magnitude;
            return m <= r ? p : c + d * (r / m);
        }

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Vector3 c = WorldCenter(), oc = ray.origin - c;
            float r = BoundingRadius(), b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r;
            if (cc <= 0f) return false;   // the ray starts inside: Unity does not report it
            var disc = b * b - cc;
            if (disc < 0f) return false;
            distance = -b - Mathf.Sqrt(disc);
            if (distance < 0f) return false;
            normal = (ray.GetPoint(distance) - c).normalized;
            return true;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 WorldCenter() { return transform.TransformPoint(center); }
        internal override float BoundingRadius() { return Vector3.Scale(size, transform.lossyScale).magnitude * 0.5f; }

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 local = transform.InverseTransformPoint(p) - center, h = size * 0.5f;
            var clamped = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
            return transform.TransformPoint(clamped + center);
        }

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Vector3 s = transform.lossyScale, o = transform.InverseTransformPoint(ray.origin) - center, h = size * 0.5f;
            var dr = transform.InverseTransformDirection(ray.direction);
            var d = new Vector3(s.x == 0f ? 0f : dr.x / s.x, s.y == 0f ? 0f : dr.y / s.y, s.z == 0f ? 0f : dr.z / s.z);
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            var axis = -1;
            for (var i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < -h[i] || o[i] > h[i]) return false;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                if (t1 > tMin) { tMin = t1; axis = i; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (axis < 0 || tMin < 0f) return false;   // behind, or the ray starts inside
            var n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            var ns = new Vector3(s.x == 0f ? 0f : n.x / s.x, s.y == 0f ? 0f : n.y / s.y, s.z == 0f ? 0f : n.z / s.z);
            distance = tMin;
            normal = (transform.rotation * ns).normalized;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);   // every layer but "Ignore Raycast"

        static bool InMask(Collider c, int layerMask) { return (layerMask & (1 << c.gameObjectRef.layer)) != 0; }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            var count = 0;
            foreach (var c in Collider.all)
            {
                if (count >= results.Length) break;
                if (!InMask(c, layerMask) || !c.Live) continue;
                var reach = radius + c.BoundingRadius();
                if ((c.WorldCenter() - position).sqrMagnitude > reach * reach) continue;
                if ((c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) results[count++] = c;
            }
            return count;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            var found = false;
            foreach (var c in Collider.all)
            {
                if (!c.Live || !InMask(c, layerMask)) continue;
                if (!c.Intersect(ray, out var distance, out var normal) || distance > maxDistance) continue;
                if (found && distance >= hitInfo.distance) continue;
                found = true;
                hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = c };
            }
            return found;
        }

        // ---- the frame's work: rigidbodies move, triggers meet ------------------------------------------------

        static HashSet<long> touching = new HashSet<long>();

        internal static void Reset()
        {
            Rigidbody.all.Clear();
            Collider.all.Clear();
            touching = new HashSet<long>();
        }

        internal static void Step()
        {
            Rigidbody.all.RemoveAll(r => r.destroyed);
            Collider.all.RemoveAll(c => c.destroyed);
            // Unity advances bodies in fixed steps of Time.fixedDeltaTime, but here each Step
            // moves a body once by its velocity times Time.deltaTime.
            foreach (var rb in Rigidbody.all)
                if (!rb.isKinematic && rb.velocity != Vector3.zero && rb.gameObjectRef.activeInHierarchy)
                    rb.transform.position += rb.velocity * Time.deltaTime;
            Triggers();
        }

        struct Shape
        {
            public Collider collider;
            public Rigidbody rigidbody;
            public Vector3 center;
            public float reach;
            public bool trigger;
        }

        static void Triggers()
        {
            var shapes = new List<Shape>();
            foreach (var c in Collider.all)
            {
                if (!c.Live) continue;
                var rb = c.attachedRigidbody;
                if (rb != null && !rb.detectCollisions) continue;
                shapes.Add(new Shape { collider = c, rigidbody = rb, center = c.WorldCenter(), reach = c.BoundingRadius(), trigger = c.isTrigger });
            }
            // Sweep along x: each shape is compared only with the shapes that start within its x range, and a pair
            // counts when one of the two is a trigger.
            shapes.Sort((p, q) => (p.center.x - p.reach).CompareTo(q.center.x - q.reach));
            var now = new HashSet<long>();
            var entered = new List<KeyValuePair<Collider, Collider>>();
            for (var i = 0; i < shapes.Count; i++)
            {
                var a = shapes[i];
                var maxX = a.center.x + a.reach;
                for (var j = i + 1; j < shapes.Count; j++)
                {
                    var b = shapes[j];
                    if (b.center.x - b.reach > maxX) break;
                    if (!a.trigger && !b.trigger) continue;
                    if (ReferenceEquals(a.rigidbody, b.rigidbody)) continue;   // both without a body, or parts of one body
                    var reach = a.reach + b.reach;
                    if ((a.center - b.center).sqrMagnitude > reach * reach) continue;
                    int idA = a.collider.GetInstanceID(), idB = b.collider.GetInstanceID();
                    var key = idA < idB ? ((long)idA << 32) | (uint)idB : ((long)idB << 32) | (uint)idA;
                    if (now.Contains(key) || !Overlap(a.collider, b.collider)) continue;
                    now.Add(key);
                    if (!touching.Contains(key)) entered.Add(new KeyValuePair<Collider, Collider>(a.collider, b.collider));
                }
            }
            touching = now;
            // Only OnTriggerEnter is sent here; Unity also sends OnTriggerStay while a pair keeps
            // overlapping and OnTriggerExit when it separates, so no script receives those.
            foreach (var pair in entered)
            {
                Send(pair.Key, pair.Value);
                Send(pair.Value, pair.Key);
            }
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider) return (b.ClosestPoint(a.WorldCenter()) - a.WorldCenter()).sqrMagnitude <= a.BoundingRadius() * a.BoundingRadius();
            if (b is SphereCollider) return Overlap(b, a);
            // Unity tests two boxes against their true oriented shapes, but here only their
            // axis-aligned world bounds are compared, so rotated boxes can count as touching when
            // only those bounds meet.
            Bounds ba = BoxBounds((BoxCollider)a), bb = BoxBounds((BoxCollider)b);   // two boxes: their world boxes meet
            return ba.Intersects(bb);
        }

        static Bounds BoxBounds(BoxCollider box)
        {
            var bounds = new Bounds(box.WorldCenter(), Vector3.zero);
            var h = box.size * 0.5f;
            for (var i = 0; i < 8; i++)
                bounds.Encapsulate(box.transform.TransformPoint(box.center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
            return bounds;
        }

        static void Send(Collider self, Collider other)
        {
            if (self.destroyed || self.gameObjectRef == null) return;
            foreach (var mb in self.gameObjectRef.GetComponents<MonoBehaviour>())
                if (!mb.destroyed) EngineLoop.Message(mb, "OnTriggerEnter", new object[] { other });
        }
    }

    public abstract class Collider2D : Behaviour { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get { return null; } }
        public Transform transform { get { return null; } }
    }

    public static class Physics2D
    {
        // The game's scenes hold no 2D colliders, so a 2D ray hits nothing.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return new RaycastHit2D(); }
    }
}
