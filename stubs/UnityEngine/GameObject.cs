// Stand-in for Unity's GameObject: components, active state (Awake/OnEnable/OnDisable as Unity runs them),
// scene membership, layers and tags.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;   // set on root objects only
        bool active = true;
        internal bool wasActiveInHierarchy;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AttachComponent(new Transform());
            sceneData = EngineLoop.SceneForNewObject();
            sceneData.roots.Add(this);
            EngineLoop.Register(this);
            foreach (var t in components) AddComponent(t);
            EngineLoop.Refresh(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        /// <summary>
        /// Any string can be stored as a tag here, while Unity throws when a script assigns a tag
        /// that is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return active; } }
        public bool isStatic { get; set; }

        // Any change of an active flag, a parent, a scene or a destruction makes every cached activeInHierarchy stale.
        internal static int hierarchyVersion;
        int activeVersion = -1;
        bool activeCached;

        public bool activeInHierarchy
        {
            get
            {
                if (activeVersion == hierarchyVersion) return activeCached;
                var parent = transform.parentRef;
                activeCached = active && !destroyed && (parent != null ? parent.gameObject.activeInHierarchy : sceneData != null && sceneData.isRunning);
                activeVersion = hierarchyVersion;
                return activeCached;
            }
        }

        public Scene scene { get { return new Scene(transform.root.gameObject.sceneData); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            hierarchyVersion++;
            EngineLoop.Refresh(this);
        }

        /// <summary>
        /// This is a plain string comparison, so an undefined tag simply gives false, while Unity
        /// also logs an error for it.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        internal void MoveToScene(SceneData target)
        {
            if (sceneData == target) return;
            sceneData?.roots.Remove(this);
            sceneData = target;
            hierarchyVersion++;
            target.roots.Add(this);
            EngineLoop.Refresh(this);
        }

        internal void AttachComponent(Component component)
        {
            component.gameObjectRef = this;
            if (component is Transform && components.Count > 0) components[0] = component;
            else components.Add(component);
            EngineLoop.Register(component);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform))
                    transform.ReplaceWith(new RectTransform());
                return transform;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var type = EngineLoop.Concrete(componentType);
            var component = (Component)Activator.CreateInstance(type);
            AttachComponent(component);
            EngineLoop.Refresh(this);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(components.OfType<T>()); }
        public Component[] GetComponents(Type type) { return components.Where(type.IsInstanceOfType).ToArray(); }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.SelfAndDescendants(includeInactive)) yield return g;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return SelfAndDescendants(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
        public Component GetComponentInChildren(Type type) { return SelfAndDescendants(false).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null); }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        /// <summary>
        /// Components are collected from every ancestor, active or not, while Unity's
        /// GetComponentsInParent&lt;T&gt;() with no argument leaves out inactive objects.
        /// </summary>
        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parent) list.AddRange(t.gameObject.components.OfType<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        /// <summary>
        /// The options argument is never used here, while in Unity RequireReceiver makes a message
        /// that no component handles an error.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToArray())
                EngineLoop.Message(c, methodName, value == null ? new object[0] : new[] { value });
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                var root = EngineLoop.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]);
                var t = root == null ? null : root.transform.Find(string.Join("/", parts.Skip(1)));
                return parts.Length == 1 ? root : t == null ? null : t.gameObject;
            }
            return EngineLoop.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return EngineLoop.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineLoop.LiveObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        // Layer names get numbers on first use, from 8 up, as a project's layer table would give them.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (layers)
            {
                // Unity returns -1 for a name missing from the project's layer table. Here each
                // unknown name is added instead, so the first new name gets 8 and the next gets 9.
                if (!layers.TryGetValue(layerName, out var n)) layers[layerName] = n = 8 + layers.Count(l => l.Value >= 8);
                return n;
            }
        }
        public static string LayerToName(int layer) { lock (layers) return layers.FirstOrDefault(l => l.Value == layer).Key ?? ""; }
        public static int GetMask(params string[] layerNames)
        {
            var mask = 0;
            foreach (var n in layerNames) { var l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }
}
