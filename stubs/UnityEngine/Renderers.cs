// Stand-in for Unity's renderers: nothing is drawn; each renderer keeps its state (material, colours, line points,
// mesh UVs) and world bounds, and OnBecameVisible/OnBecameInvisible follow whether its bounds are in the main
// camera's view.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Renderer : Component
    {
        internal static readonly List<Renderer> all = new List<Renderer>();
        protected Renderer() { all.Add(this); }

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; } = new Material();
        public int sortingOrder { get; set; }
        [field: NonSerialized] public bool isVisible { get; private set; }
        public Bounds bounds { get { return WorldBounds(); } }

        internal abstract Bounds WorldBounds();

        /// <summary>The world box round a local box of the object (its eight corners through the transform).</summary>
        internal Bounds WorldBox(Vector3 size)
        {
            var t = transform;
            var position = t.position;
            var rotation = t.rotation;
            var scale = t.lossyScale;
            var box = new Bounds(position, Vector3.zero);
            var h = size * 0.5f;
            for (var i = 0; i < 8; i++)
                box.Encapsulate(position + rotation * Vector3.Scale(scale, new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
            return box;
        }

        // ---- the frame's work: visibility in the main camera ---------------------------------------------------

        internal static void Reset() { all.Clear(); }

        [NonSerialized] bool ready, listened;

        internal static void Step()
        {
            all.RemoveAll(r => r.destroyed);
            var cam = Camera.main;
            var view = cam == null ? null : new View(cam);
            foreach (var r in all.ToArray())
            {
                if (r.destroyed) continue;
                var go = r.gameObjectRef;
                var live = r.enabled && go.activeInHierarchy;
                // A new object is first seen once its scripts have started (they set themselves up in Start).
                if (live && !r.ready)
                {
                    if (go.components.OfType<MonoBehaviour>().Any(m => !m.started && m.isActiveAndEnabled)) continue;
                    r.ready = true;
                    // only scripts hear of visibility: an object without a listener is not followed
                    r.listened = go.components.OfType<MonoBehaviour>().Any(m => EngineLoop.HasMessage(m, "OnBecameVisible") || EngineLoop.HasMessage(m, "OnBecameInvisible"));
                }
                if (!r.listened && r.ready) continue;
                var seen = live && view != null && view.Sees(r.WorldBounds());
                if (seen == r.isVisible) continue;
                r.isVisible = seen;
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (!mb.destroyed) EngineLoop.Message(mb, seen ? "OnBecameVisible" : "OnBecameInvisible", new object[0]);
            }
        }

        // The main camera's view this frame: a bounds is seen when its centre is in the view, with a margin of its extent.
        sealed class View
        {
            readonly Vector3 position;
            readonly Quaternion inverse;
            readonly bool orthographic;
            readonly float size, tanHalf, aspect;

            public View(Camera cam)
            {
                position = cam.transform.position;
                inverse = Quaternion.Inverse(cam.transform.rotation);
                orthographic = cam.orthographic;
                size = cam.orthographicSize;
                tanHalf = Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                aspect = cam.aspect;
            }

            public bool Sees(Bounds b)
            {
                var local = inverse * (b.center - position);
                if (local.z <= 0f) return false;
                var halfHeight = orthographic ? size : local.z * tanHalf;
                var r = b.extents.magnitude;
                return Mathf.Abs(local.x) <= halfHeight * aspect + r && Mathf.Abs(local.y) <= halfHeight + r;
            }
        }
    }

    /// <summary>Draws the object's mesh: a blank mesh fills the unit cube of the object.</summary>
    public sealed class MeshRenderer : Renderer
    {
        internal override Bounds WorldBounds() { return WorldBox(Vector3.one); }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;

        internal override Bounds WorldBounds() { return WorldBox(new Vector3(size.x, size.y, 0f)); }
    }

    /// <summary>A line through world-space points.</summary>
    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = { Vector3.zero, Vector3.forward };

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, Mathf.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }

        internal override Bounds WorldBounds()
        {
            if (positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
            var box = new Bounds(positions[0], Vector3.zero);
            foreach (var p in positions) box.Encapsulate(p);
            box.extents += Vector3.one * (Mathf.Max(startWidth, endWidth) * 0.5f);
            return box;
        }
    }

    public sealed class MeshFilter : Component
    {
        [NonSerialized] bool instanced;

        public Mesh sharedMesh { get; set; }

        /// <summary>This object's own copy of the shared mesh, made on first use (an empty mesh if none is set).</summary>
        public Mesh mesh
        {
            get
            {
                if (!instanced || sharedMesh == null)
                {
                    sharedMesh = sharedMesh == null ? new Mesh() : new Mesh { name = sharedMesh.name + " Instance", uvs = (Vector2[])sharedMesh.uvs.Clone() };
                    instanced = true;
                }
                return sharedMesh;
            }
        }
    }

    public sealed class Mesh : Object
    {
        internal Vector2[] uvs = new Vector2[0];

        public Vector2[] uv
        {
            get { return (Vector2[])uvs.Clone(); }
            set { uvs = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }
    }
}
