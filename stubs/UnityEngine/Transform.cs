// Stand-in for Unity's Transform and RectTransform: the hierarchy with local position, rotation and scale,
// world values through the parents; a RectTransform keeps its anchored position in the local x and y.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        // Any change of a local value or a parent anywhere makes every cached world value stale.
        internal static int version;
        internal Transform parentRefField;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPositionValue, localScaleValue = Vector3.one, worldPosition, worldScale;
        Quaternion localRotationValue = Quaternion.identity, worldRotation;
        int cachedVersion = -1;

        internal Transform parentRef { get { return parentRefField; } set { parentRefField = value; version++; GameObject.hierarchyVersion++; } }
        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; version++; } }
        public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; version++; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; version++; } }
        /// <summary>
        /// hasChanged is a plain flag that nothing here sets; in Unity it turns true whenever the
        /// transform's position, rotation or scale changes.
        /// </summary>
        public bool hasChanged { get; set; }

        void UpdateWorld()
        {
            if (cachedVersion == version) return;
            var p = parentRefField;
            if (p == null) { worldPosition = localPositionValue; worldRotation = localRotationValue; worldScale = localScaleValue; }
            else
            {
                p.UpdateWorld();
                worldRotation = p.worldRotation * localRotationValue;
                worldScale = Vector3.Scale(p.worldScale, localScaleValue);
                worldPosition = p.worldPosition + p.worldRotation * Vector3.Scale(p.worldScale, localPositionValue);
            }
            cachedVersion = version;
        }

        public Transform parent { get { return parentRef; } set { SetParent(value); } }
        public Transform root { get { var t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 position
        {
            get { UpdateWorld(); return worldPosition; }
            set { localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { UpdateWorld(); return worldRotation; }
            set { localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { UpdateWorld(); return worldScale; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        /// <summary>
        /// right and up are read-only here; Unity's can also be set, turning the transform so that
        /// axis points along the given direction.
        /// </summary>
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentRef) return;
            var pos = position; var rot = rotation; var scale = lossyScale;
            var go = gameObject;
            if (parentRef != null) parentRef.children.Remove(this);
            else go.sceneData?.roots.Remove(go);
            var oldScene = root.gameObject.sceneData ?? go.sceneData;
            parentRef = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                go.sceneData = null;
            }
            else
            {
                go.sceneData = oldScene ?? EngineLoop.SceneForNewObject();
                go.sceneData.roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = parentRef == null ? Vector3.one : parentRef.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            EngineLoop.Refresh(go);
        }

        internal void ReplaceWith(Transform other)
        {
            other.localPosition = localPosition; other.localRotation = localRotation; other.localScale = localScale;
            other.parentRef = parentRef; other.children = children;
            foreach (var c in children) c.parentRef = other;
            if (parentRef != null) parentRef.children[parentRef.children.IndexOf(this)] = other;
            gameObject.AttachComponent(other);
            destroyed = true;
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentRef) if (t == p) return true; return false; }
        /// <summary>
        /// A root object gives 0 here; Unity gives its index among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return parentRef == null ? 0 : parentRef.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            // On a root object this does nothing, where Unity reorders it among the scene's root
            // objects.
            if (parentRef == null) return;
            parentRef.children.Remove(this);
            parentRef.children.Insert(Mathf.Clamp(index, 0, parentRef.children.Count), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void DetachChildren() { foreach (var c in children.ToList()) c.SetParent(null); }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, worldUp);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// offsetMin and offsetMax can only be read here; Unity also lets them be set to move a
        /// corner of the rectangle.
        /// </summary>
        public Vector2 offsetMin { get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); } }
        public Vector2 offsetMax { get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); } }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }

        /// <summary>
        /// The rectangle comes from sizeDelta alone; in Unity, anchors that are spread apart also
        /// add their share of the parent's size.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }

        public enum Axis { Horizontal, Vertical }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // sizeDelta takes the size directly, which matches Unity only while the anchors on
            // that axis meet at one point.
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }
}
