// Stand-in for Unity's Object: names, Instantiate (deep copy of a hierarchy), Destroy at the end of the frame,
// DontDestroyOnLoad and Unity's "fake null" (a destroyed object compares equal to null).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61, DontSave = 52 }

    public class Object
    {
        static int nextId = 1;
        /// <summary>
        /// IDs here count up from 1 for every object made, while Unity gives objects created at run
        /// time negative IDs.
        /// </summary>
        readonly int instanceId = nextId++;
        internal bool destroyed;
        internal bool destroyPending;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return instanceId; }

        public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { EngineLoop.DestroyLater(obj, t); return; }
            if (obj.destroyPending) return;
            obj.destroyPending = true;
            EngineLoop.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.MoveToScene(EngineLoop.DontDestroyScene);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, Vector3.zero, Quaternion.identity);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation, placed: true); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, position, rotation, placed: true); }
        public static Object Instantiate(Object original) { return Clone(original, null, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate<Object>(original, parent); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate<Object>(original, position, rotation); }

        static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3 position, Quaternion rotation, bool placed = false)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType());
                Cloner.CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            if (!(original is GameObject) && !(original is Component))
            {
                // Other assets come back as a fresh instance with only the name copied and no
                // "(Clone)" suffix, while Unity copies the asset's data and adds the suffix.
                var asset = (Object)Activator.CreateInstance(original.GetType());
                asset.name = original.name;
                return asset;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            GameObject clone;
            using (EngineLoop.Build(null))
            {
                clone = Cloner.CloneHierarchy(srcGo, out var map);
                clone.name = srcGo.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
                if (placed) { clone.transform.position = position; clone.transform.rotation = rotation; }
                if (original is Component c) original = map[c];
                else original = clone;
            }
            return original;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            if (typeof(Component).IsAssignableFrom(typeof(T)))
                return EngineLoop.ComponentsOf(typeof(T)).Where(c => c.gameObjectRef.activeInHierarchy).Cast<T>().ToArray();
            if (typeof(T) == typeof(GameObject))
                return EngineLoop.LiveObjects().Where(g => g.activeInHierarchy).Cast<T>().ToArray();
            // Any other type gives an empty array here, while Unity also returns loaded assets
            // such as ScriptableObject instances.
            return new T[0];
        }
    }
}
