// Stand-in for the Unity player loop (no Unity counterpart by this name): it runs the game's own code frame by
// frame on a fixed clock of 60 frames a second, builds scenes and prefabs from the game's tables, fills the
// serialized fields a table leaves empty with blank placeholders (what the missing scene file would have held),
// destroys objects at the end of the frame and, on Reset, clears the world as a new play session does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class SceneData
    {
        public readonly string name;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool isRunning;
        internal SceneData(string name, bool running) { this.name = name; isRunning = running; }
    }

    public static class EngineLoop
    {
        /// <summary>The game's scene table: scene name → the code that builds its objects.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>The game's prefab table: Resources path → the code that builds the prefab and returns its root.</summary>
        public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
        /// <summary>Every exception a message, coroutine or callback threw (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Hooks the other stand-ins run each frame after Update (ECS systems).</summary>
        internal static readonly List<Action> AfterUpdate = new List<Action>();
        internal static readonly List<Action> OnReset = new List<Action>();
        public static bool quitRequested;

        internal static SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad", true);
        internal static SceneData PrefabSpace = new SceneData("Prefabs", false);
        internal static readonly List<SceneData> LoadedScenes = new List<SceneData>();
        internal static SceneData ActiveScene;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<string, LoadSceneMode>> loadRequests = new List<KeyValuePair<string, LoadSceneMode>>();
        static readonly List<AsyncOperation> loadOperations = new List<AsyncOperation>();
        static readonly List<SceneData> unloadRequests = new List<SceneData>();
        static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();

        // ---- frame loop -------------------------------------------------------------------------------------

        /// <summary>Starts a play session at the given scene: it is built on the first frame.</summary>
        public static void Start(string firstScene)
        {
            RequestLoad(firstScene, LoadSceneMode.Single);
            Step();
        }

        public static void Run(float seconds)
        {
            // Frames advance on a fixed clock of 60 a second, so Run(0.5f) gives 30 frames and any
            // time under one frame still gives one. In Unity, a frame's length follows the real
            // time it took.
            var frames = Mathf.Max(1, Mathf.RoundToInt(seconds * 60f));
            for (var i = 0; i < frames && !quitRequested; i++) Step();
        }

        public static void Step()
        {
            Time.Advance();
            LoadRequestedScenes();
            var live = Live();
            foreach (var mb in live)
                if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    if (Message(mb, "Start", NoArguments) is IEnumerator routine) mb.StartCoroutine(routine);
                }
            // No FixedUpdate message is sent anywhere in this loop. Unity calls FixedUpdate on
            // enabled behaviours at its fixed timestep, alongside the frames.
            Send(live, "Update");
            foreach (var hook in AfterUpdate.ToList()) Guard(hook);
            Coroutines.Step();
            Guard(() => DG.Tweening.Core.TweenEngine.Step(Time.deltaTime, Time.unscaledDeltaTime));
            Send(live, "LateUpdate");
            // OnGUI runs once a frame here. Unity calls it at least twice a frame, once for a
            // layout event and once for a repaint event, and again for each input event.
            Send(live, "OnGUI");
            EndOfFrame();
        }

        static readonly Dictionary<string, Dictionary<Type, Func<object, object>>> frameCalls = new Dictionary<string, Dictionary<Type, Func<object, object>>>();

        static void Send(List<MonoBehaviour> live, string message)
        {
            if (!frameCalls.TryGetValue(message, out var calls)) frameCalls[message] = calls = new Dictionary<Type, Func<object, object>>();
            foreach (var mb in live)
            {
                var type = mb.GetType();
                if (!calls.TryGetValue(type, out var call)) calls[type] = call = Call(type, message);
                if (call == null || !mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                try { call(mb); }
                catch (Exception e) { Report(e); }
            }
        }

        static readonly object[] NoArguments = new object[0];

        static List<MonoBehaviour> Live()
        {
            behaviours.RemoveAll(b => b.destroyed);
            return behaviours.Where(b => b.gameObjectRef.sceneData != PrefabSpace).ToList();
        }

        static void EndOfFrame()
        {
            foreach (var t in timedDestroys.Where(t => t.Value <= Time.time).ToList())
            {
                timedDestroys.Remove(t);
                Object.Destroy(t.Key);
            }
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            foreach (var scene in unloadRequests.ToList())
            {
                unloadRequests.Remove(scene);
                if (!LoadedScenes.Contains(scene)) continue;
                Unload(scene);
            }
            objects.RemoveAll(o => o.destroyed);
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- messages ---------------------------------------------------------------------------------------

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<(Type, string), Func<object, object>> callCache = new Dictionary<(Type, string), Func<object, object>>();

        static MethodInfo[] Methods(Type type, string name)
        {
            var key = (type, name);
            if (methodCache.TryGetValue(key, out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
            return methodCache[key] = list.ToArray();
        }

        /// <summary>Calls a message (a method by name, any visibility) as Unity does; exceptions are logged.</summary>
        public static object Message(object target, string name, object[] args)
        {
            if (args.Length == 0)
            {
                var call = Call(target.GetType(), name);
                if (call == null) return null;
                try { return call(target); }
                catch (Exception e) { Report(e); return null; }
            }
            var method = Methods(target.GetType(), name).FirstOrDefault(m => m.GetParameters().Length == args.Length);
            if (method == null) return null;
            try { return method.Invoke(target, args); }
            catch (Exception e) { Report(e); return null; }
        }

        // A compiled call of a parameterless message, or null when the type has none.
        static Func<object, object> Call(Type type, string name)
        {
            if (callCache.TryGetValue((type, name), out var call)) return call;
            var method = Methods(type, name).FirstOrDefault(m => m.GetParameters().Length == 0 && !m.ContainsGenericParameters);
            if (method != null)
            {
                var target = Expression.Parameter(typeof(object));
                Expression body = Expression.Call(Expression.Convert(target, method.DeclaringType), method);
                body = method.ReturnType == typeof(void)
                    ? Expression.Block(body, Expression.Constant(null))
                    : (Expression)Expression.Convert(body, typeof(object));
                call = Expression.Lambda<Func<object, object>>(body, target).Compile();
            }
            return callCache[(type, name)] = call;
        }

        internal static bool HasMessage(object target, string name) { return Methods(target.GetType(), name).Length > 0; }

        // ---- objects ----------------------------------------------------------------------------------------

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.destroyed).ToList(); }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (scopes.Count > 0) scopes.Peek().created.Add(go);
        }

        static readonly Dictionary<Type, List<Component>> byType = new Dictionary<Type, List<Component>>();

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour mb) behaviours.Add(mb);
            if (!byType.TryGetValue(component.GetType(), out var list)) byType[component.GetType()] = list = new List<Component>();
            list.Add(component);
        }

        /// <summary>Every live component of this type or a type derived from it, in any scene or prefab.</summary>
        internal static List<Component> ComponentsOf(Type type)
        {
            var result = new List<Component>();
            foreach (var pair in byType)
                if (type.IsAssignableFrom(pair.Key))
                {
                    pair.Value.RemoveAll(c => c.destroyed);
                    result.AddRange(pair.Value);
                }
            return result;
        }

        internal static SceneData SceneForNewObject()
        {
            if (scopes.Count > 0 && scopes.Peek().scene != null) return scopes.Peek().scene;
            if (ActiveScene == null)
            {
                ActiveScene = new SceneData("Untitled", true);
                LoadedScenes.Add(ActiveScene);
            }
            return ActiveScene;
        }

        /// <summary>Runs Awake/OnEnable/OnDisable for a changed object and its children (deferred while a build runs).</summary>
        internal static void Refresh(GameObject go)
        {
            if (scopes.Count > 0) { if (!scopes.Peek().created.Contains(go)) scopes.Peek().created.Add(go); return; }
            RefreshTree(go);
        }

        static void RefreshTree(GameObject go)
        {
            if (go.destroyed) return;
            var active = go.activeInHierarchy;
            foreach (var b in go.components.OfType<Behaviour>().ToList())
            {
                if (b.destroyed || go.destroyed) continue;
                active = go.activeInHierarchy;
                if (active && !b.awoken)
                {
                    b.awoken = true;
                    Message(b, "Awake", NoArguments);
                    active = go.activeInHierarchy;
                }
                var run = active && b.enabled && !b.destroyed;
                if (run && !b.enabledState) { b.enabledState = true; Message(b, "OnEnable", NoArguments); }
                else if (!run && b.enabledState) { b.enabledState = false; Message(b, "OnDisable", NoArguments); }
            }
            active = go.activeInHierarchy;
            if (go.wasActiveInHierarchy && !active) Coroutines.StopAll(go);
            go.wasActiveInHierarchy = active;
            foreach (var child in go.transform.children.ToList()) RefreshTree(child.gameObject);
        }

        internal static void QueueDestroy(Object obj) { destroyQueue.Add(obj); }
        internal static void DestroyLater(Object obj, float t) { timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var b in go.components.OfType<Behaviour>().ToList())
                    if (b.enabledState) { b.enabledState = false; Message(b, "OnDisable", NoArguments); }
                foreach (var b in go.components.OfType<Behaviour>().ToList())
                    if (b.awoken) Message(b, "OnDestroy", NoArguments);
                Coroutines.StopAll(go);
                var parent = go.transform.parentRef;
                if (parent != null) parent.children.Remove(go.transform);
                else go.sceneData?.roots.Remove(go);
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
                GameObject.hierarchyVersion++;
                return;
            }
            // Destroying a Transform here skips the removal below but still marks it destroyed,
            // with no error. Unity refuses this and logs an error saying the Transform can't be
            // destroyed and the GameObject should be destroyed instead.
            if (obj is Component component && !(obj is Transform))
            {
                if (component is Behaviour b)
                {
                    if (b.enabledState) { b.enabledState = false; Message(b, "OnDisable", NoArguments); }
                    if (b.awoken) Message(b, "OnDestroy", NoArguments);
                    if (b is MonoBehaviour mb) Coroutines.StopAll(mb);
                }
                component.gameObjectRef.components.Remove(component);
            }
            obj.destroyed = true;
        }

        // ---- builds: scenes, prefabs, Instantiate -----------------------------------------------------------

        sealed class Scope : IDisposable
        {
            public SceneData scene;
            public bool fill;
            public readonly List<GameObject> created = new List<GameObject>();

            public void Dispose()
            {
                if (fill) Placeholders.Fill(created);
                scopes.Pop();
                if (scopes.Count > 0) { scopes.Peek().created.AddRange(created); return; }
                foreach (var go in created.Where(g => g.transform.parentRef == null || !created.Contains(g.transform.parentRef.gameObject)).ToList())
                    RefreshTree(go);
            }
        }

        static readonly Stack<Scope> scopes = new Stack<Scope>();

        /// <summary>Defers Awake until everything built in the scope exists, as Unity deserializes a whole scene first.</summary>
        internal static IDisposable Build(SceneData scene, bool fill = false)
        {
            var scope = new Scope { scene = scene ?? (scopes.Count > 0 ? scopes.Peek().scene : null), fill = fill };
            scopes.Push(scope);
            return scope;
        }

        internal static AsyncOperation RequestLoad(string name, LoadSceneMode mode)
        {
            if (name == null || !Scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation { isDone = false };
            loadRequests.Add(new KeyValuePair<string, LoadSceneMode>(name, mode));
            loadOperations.Add(op);
            return op;
        }

        internal static AsyncOperation RequestUnload(SceneData scene)
        {
            // The only loaded scene can be queued and unloaded here, which leaves no scene loaded.
            // Unity refuses to unload the last loaded scene and logs an error instead.
            if (scene == null || !LoadedScenes.Contains(scene))
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            if (!unloadRequests.Contains(scene)) unloadRequests.Add(scene);
            return new AsyncOperation();
        }

        static void LoadRequestedScenes()
        {
            while (loadRequests.Count > 0)
            {
                var request = loadRequests[0];
                var op = loadOperations[0];
                loadRequests.RemoveAt(0);
                loadOperations.RemoveAt(0);
                if (request.Value == LoadSceneMode.Single)
                    foreach (var s in LoadedScenes.ToList()) Unload(s);
                var scene = new SceneData(request.Key, true);
                LoadedScenes.Add(scene);
                if (request.Value == LoadSceneMode.Single || ActiveScene == null) ActiveScene = scene;
                using (Build(scene, true)) Guard(Scenes[request.Key]);
                op.isDone = true;
                SceneManager.RaiseLoaded(new Scene(scene), request.Value);
            }
        }

        static void Unload(SceneData scene)
        {
            foreach (var root in scene.roots.ToList()) DestroyNow(root);
            scene.isRunning = false;
            GameObject.hierarchyVersion++;
            LoadedScenes.Remove(scene);
            if (ActiveScene == scene) ActiveScene = LoadedScenes.FirstOrDefault();
            SceneManager.RaiseUnloaded(new Scene(scene));
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (prefabCache.TryGetValue(path, out var cached) && !cached.destroyed) return cached;
            if (!Prefabs.TryGetValue(path, out var builder)) return null;
            GameObject root;
            using (Build(PrefabSpace, true))
            {
                root = builder();
                if (root.transform.parentRef == null) root.MoveToScene(PrefabSpace);
            }
            return prefabCache[path] = root;
        }

        // ---- types ------------------------------------------------------------------------------------------

        static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();

        /// <summary>A concrete type for an abstract component type (a Graphic field gets an Image...).</summary>
        internal static Type Concrete(Type type)
        {
            if (!type.IsAbstract && !type.IsInterface) return type;
            if (concrete.TryGetValue(type, out var found)) return found;
            var candidates = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => type.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(Component).IsAssignableFrom(t))
                .OrderBy(t => t.Assembly == type.Assembly ? 0 : 1).ThenBy(t => Depth(t)).ThenBy(t => t.Name).ToList();
            return concrete[type] = candidates.FirstOrDefault() ?? type;
        }

        static int Depth(Type t) { var d = 0; for (; t != null; t = t.BaseType) d++; return d; }

        // ---- reset ------------------------------------------------------------------------------------------

        /// <summary>
        /// Ends the play session and starts a clean one, as entering Play mode does: every object, scene, coroutine,
        /// tween, table and timer is dropped, saved prefs are read again, and the static fields of the given game
        /// assemblies are set back to their initial values (Unity reloads the script domain).
        /// </summary>
        public static void Reset(params Assembly[] gameAssemblies)
        {
            objects.Clear(); behaviours.Clear(); byType.Clear();
            GameObject.hierarchyVersion++; destroyQueue.Clear(); timedDestroys.Clear();
            loadRequests.Clear(); loadOperations.Clear(); unloadRequests.Clear(); prefabCache.Clear();
            LoadedScenes.Clear(); ActiveScene = null; scopes.Clear();
            DontDestroyScene = new SceneData("DontDestroyOnLoad", true);
            PrefabSpace = new SceneData("Prefabs", false);
            Scenes.Clear(); Prefabs.Clear(); Exceptions.Clear(); AfterUpdate.Clear();
            quitRequested = false;
            Coroutines.Reset();
            DG.Tweening.Core.TweenEngine.Reset();
            Time.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reload();
            foreach (var reset in OnReset.ToList()) reset();
            foreach (var assembly in gameAssemblies) ReloadStatics(assembly);
        }

        static void ReloadStatics(Assembly assembly)
        {
            var types = new HashSet<Type>();
            foreach (var t in assembly.GetTypes())
                for (var b = t; b != null && b.Assembly == assembly; b = b.BaseType)
                    if (!b.IsGenericTypeDefinition && !b.ContainsGenericParameters) types.Add(b);
            foreach (var t in types)
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly)
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            foreach (var t in types)
            {
                if (t.TypeInitializer == null) continue;
                // ConstructorInfo.Invoke skips a type initializer that has run; a direct call runs it again.
                var rerun = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
                var il = rerun.GetILGenerator();
                il.Emit(System.Reflection.Emit.OpCodes.Call, t.TypeInitializer);
                il.Emit(System.Reflection.Emit.OpCodes.Ret);
                rerun.Invoke(null, null);
            }
        }
    }
}
