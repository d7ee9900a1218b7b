// Stand-in for Unity's serialization as the engine uses it: which fields are serialized, the blank placeholders
// a scene or prefab file would have held for fields the game's tables leave empty, and the deep copy Instantiate makes
// (references inside the copied hierarchy point at the copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialized
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        internal static readonly Assembly Stubs = typeof(Object).Assembly;

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        /// <summary>The serialized fields of a game type, base classes included, stopping at the engine's own types.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && !(t.Assembly == Stubs && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(IsSerialized));
            return cache[type] = list.ToArray();
        }

        /// <summary>Every instance field of the engine's own component types (they stand for natively serialized state).</summary>
        internal static IEnumerable<FieldInfo> StubFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
                if (t.Assembly == Stubs)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized) yield return f;
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
                && t != typeof(string) && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t);
        }

        internal static object NewInstance(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }
    }

    internal static class Placeholders
    {
        const int MaxDepth = 3;

        internal static void Fill(List<GameObject> created)
        {
            var depth = new Dictionary<GameObject, int>();
            for (var i = 0; i < created.Count; i++)
            {
                var go = created[i];
                if (go.destroyed) continue;
                var d = depth.TryGetValue(go, out var known) ? known : 0;
                foreach (var c in go.components.ToList())
                    if (!(c is Transform) && c.GetType().Assembly != Serialized.Stubs)
                        FillFields(c, go, d, depth, 0);
            }
        }

        static void FillFields(object target, GameObject owner, int depth, Dictionary<GameObject, int> depths, int nesting)
        {
            if (nesting > 5) return;
            foreach (var f in Serialized.Fields(target.GetType()))
            {
                var value = f.GetValue(target);
                var ft = f.FieldType;
                if (value is Object o) { if (o) continue; value = null; }
                if (value != null)
                {
                    if (Serialized.IsSerializableClass(ft)) FillFields(value, owner, depth, depths, nesting + 1);
                    continue;
                }
                var hidden = f.IsDefined(typeof(HideInInspector), true);
                object blank = null;
                if (ft == typeof(string)) blank = "";
                else if (ft.IsArray) blank = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) blank = Activator.CreateInstance(ft);
                else if (typeof(UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract) blank = Activator.CreateInstance(ft);
                else if (typeof(GameObject) == ft || typeof(Component).IsAssignableFrom(ft))
                {
                    // An unassigned GameObject or component field gets a new child object named
                    // after the field, at most three levels deep and never for a HideInInspector
                    // field, unlike Unity, which leaves such a reference null.
                    if (hidden || depth >= MaxDepth || owner == null) continue;
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(owner.transform, false);
                    depths[child] = depth + 1;
                    if (ft == typeof(GameObject)) blank = child;
                    else if (ft == typeof(Transform)) blank = child.transform;
                    else blank = child.AddComponent(ft);
                }
                else if (typeof(Object).IsAssignableFrom(ft))
                {
                    // An unassigned asset field that is not abstract, such as a ScriptableObject,
                    // gets a blank instance named after the field, unlike Unity, which leaves it
                    // null.
                    if (hidden || ft.IsAbstract) continue;
                    var asset = typeof(ScriptableObject).IsAssignableFrom(ft) ? ScriptableObject.CreateInstance(ft) : (Object)Serialized.NewInstance(ft);
                    asset.name = f.Name;
                    blank = asset;
                }
                else if (Serialized.IsSerializableClass(ft))
                {
                    blank = Serialized.NewInstance(ft);
                    FillFields(blank, owner, depth, depths, nesting + 1);
                }
                if (blank != null) f.SetValue(target, blank);
            }
        }
    }

    internal static class Cloner
    {
        internal static GameObject CloneHierarchy(GameObject source, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CloneTree(source, null, map, pairs);
            foreach (var pair in pairs) CopyComponent(pair.Key, pair.Value, map);
            return root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag, isStatic = src.isStatic };
            if (src.transform is RectTransform) go.AddComponent<RectTransform>();
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, go.transform));
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (!src.activeSelf) go.SetActive(false);
            foreach (var c in src.components.Skip(1))
            {
                var copy = (Component)Serialized.NewInstance(c.GetType());
                go.AttachComponent(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in src.transform.children.ToList()) CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is RectTransform rs && dst is RectTransform rd)
            {
                rd.sizeDelta = rs.sizeDelta; rd.pivot = rs.pivot; rd.anchorMin = rs.anchorMin; rd.anchorMax = rs.anchorMax;
            }
            if (src is Transform) return;
            foreach (var f in Serialized.StubFields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, 0));
            CopyFields(src, dst, map);
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Serialized.Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
        }

        internal static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate) return value;
            if (depth > 7) return value;
            if (t.IsValueType)
            {
                if (t.Assembly == Serialized.Stubs || t.Namespace == "System") return value;
                var boxed = RuntimeHelpers.GetUninitializedObject(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(boxed, Copy(f.GetValue(value), map, depth + 1));
                return boxed;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value) list.Add(Copy(item, map, depth + 1));
                return list;
            }
            if (value is UnityEventBase ev) return ev.CloneFor(map);
            if (Serialized.IsSerializableClass(t))
            {
                var copy = Serialized.NewInstance(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            // A serialized field holding a class that is not copied above, such as a dictionary or
            // a class not marked Serializable, shares one instance with the copy. Unity's
            // Instantiate does not carry such a field over, so there the new object keeps what its
            // own construction set.
            return value;
        }
    }
}
