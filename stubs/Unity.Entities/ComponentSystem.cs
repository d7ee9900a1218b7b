// Stand-in for the old hybrid Unity.Entities (ComponentSystem, [Inject], ComponentArray, GetEntities): every
// ComponentSystem subclass is created once and ticked each frame; its filters hold the active objects that carry
// every component the filter struct names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Unity.Entities
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class InjectAttribute : Attribute { }

    /// <summary>Marks a GameObject as an entity in a prefab (the stand-in matches objects by their components alone).</summary>
    public sealed class GameObjectEntity : MonoBehaviour { }

    public struct ComponentArray<T> where T : Component
    {
        readonly T[] items;
        internal ComponentArray(T[] items) { this.items = items; }
        public int Length { get { return items == null ? 0 : items.Length; } }
        public T this[int index] { get { return items[index]; } }
    }

    public struct ComponentGroupArray<T> where T : struct
    {
        readonly T[] items;
        internal ComponentGroupArray(T[] items) { this.items = items; }
        public int Length { get { return items.Length; } }
        public T this[int index] { get { return items[index]; } }
        public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)items).GetEnumerator(); }
    }

    public abstract class ComponentSystem
    {
        protected abstract void OnUpdate();

        protected ComponentGroupArray<T> GetEntities<T>() where T : struct
        {
            // Only the Component-typed fields of the filter struct are set from each matched
            // object; any other field keeps its default value.
            var fields = Systems.ComponentFields(typeof(T));
            var list = new List<T>();
            foreach (var go in Systems.Matching(fields.Select(f => f.FieldType)))
            {
                object entity = default(T);
                foreach (var f in fields) f.SetValue(entity, go.GetComponent(f.FieldType));
                list.Add((T)entity);
            }
            return new ComponentGroupArray<T>(list.ToArray());
        }

        internal void Tick()
        {
            foreach (var field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (field.FieldType.IsValueType && field.IsDefined(typeof(InjectAttribute), true))
                    field.SetValue(this, Systems.Fill(field.FieldType));
            OnUpdate();
        }
    }

    /// <summary>The default world: the systems of the loaded game assemblies, created at the first frame and ticked each frame.</summary>
    internal static class Systems
    {
        static List<ComponentSystem> systems;

        internal static void Reset() { systems = null; }

        internal static void Step()
        {
            if (systems == null)
            {
                systems = new List<ComponentSystem>();
                var types = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(n => n.Name == typeof(ComponentSystem).Assembly.GetName().Name))
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .Where(t => typeof(ComponentSystem).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                    .OrderBy(t => t.FullName);
                // Systems are created and ticked in order of full type name, and UpdateBefore,
                // UpdateAfter, UpdateInGroup and DisableAutoCreation are ignored, whereas
                // Unity.Entities orders and creates systems by those attributes.
                foreach (var t in types) EngineLoop.Guard(() => systems.Add((ComponentSystem)Activator.CreateInstance(t, true)));
            }
            foreach (var system in systems) EngineLoop.Guard(system.Tick);
        }

        /// <summary>The active-in-hierarchy objects carrying every one of the given component types.</summary>
        internal static List<GameObject> Matching(IEnumerable<Type> types)
        {
            // every object has a Transform: start from the rarest other component type the filter names
            var wanted = types.Where(t => !typeof(Transform).IsAssignableFrom(t)).Distinct().ToArray();
            // When the filter names no component except Transform, every active GameObject
            // matches, not only the entities, as it would in Unity.Entities.
            if (wanted.Length == 0) return UnityEngine.Object.FindObjectsOfType<GameObject>().ToList();
            var first = wanted.Select(t => EngineLoop.ComponentsOf(t)).OrderBy(list => list.Count).First();
            var result = new List<GameObject>();
            var seen = new HashSet<GameObject>();
            foreach (var c in first)
            {
                var go = c.gameObject;
                if (go.activeInHierarchy && seen.Add(go) && wanted.All(t => go.GetComponent(t) != null)) result.Add(go);
            }
            return result;
        }

        internal static FieldInfo[] ComponentFields(Type filter)
        {
            return filter.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => typeof(Component).IsAssignableFrom(f.FieldType)).ToArray();
        }

        static Type ArrayElement(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ComponentArray<>) ? t.GetGenericArguments()[0] : null;
        }

        /// <summary>A filled [Inject] filter: Length and every ComponentArray field over the matching objects.</summary>
        internal static object Fill(Type filter)
        {
            var fields = filter.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var types = fields.Select(f => ArrayElement(f.FieldType)).Where(t => t != null)
                .Concat(fields.Where(f => typeof(Component).IsAssignableFrom(f.FieldType)).Select(f => f.FieldType));
            var matching = Matching(types);
            var boxed = Activator.CreateInstance(filter);
            foreach (var f in fields)
            {
                var element = ArrayElement(f.FieldType);
                // Only an int field named Length and ComponentArray fields are filled. Other
                // injected arrays, such as EntityArray, GameObjectArray or ComponentDataArray,
                // stay default, whereas Unity.Entities fills them.
                if (f.Name == "Length" && f.FieldType == typeof(int)) f.SetValue(boxed, matching.Count);
                else if (element != null)
                {
                    var items = Array.CreateInstance(element, matching.Count);
                    for (var i = 0; i < matching.Count; i++) items.SetValue(matching[i].GetComponent(element), i);
                    f.SetValue(boxed, Activator.CreateInstance(f.FieldType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { items }, null));
                }
            }
            return boxed;
        }
    }
}
