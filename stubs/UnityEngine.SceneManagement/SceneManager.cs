// Stand-in for Unity's SceneManagement: scenes are built from the game's scene table (EngineLoop.Scenes) at the
// start of the next frame, as Unity loads them; UnloadSceneAsync destroys a scene's roots at the end of the frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data?.name; } }
        public bool isLoaded { get { return data != null && data.isRunning; } }
        public bool IsValid() { return data != null; }
        public int rootCount { get { return data == null ? 0 : data.roots.Count; } }
        public int buildIndex { get { return data == null ? -1 : EngineLoop.Scenes.Keys.ToList().IndexOf(data.name); } }
        /// <summary>
        /// The path is always built under Assets/Scenes from the scene name in this stub, unlike
        /// Unity, which gives the scene's actual asset path.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public GameObject[] GetRootGameObjects() { return data == null ? new GameObject[0] : data.roots.ToArray(); }
        public override int GetHashCode() { return data == null ? 0 : data.GetHashCode(); }
        public override bool Equals(object other) { return other is Scene s && s.data == data; }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static void Reset() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
        internal static void RaiseLoaded(Scene s, LoadSceneMode m) { sceneLoaded?.Invoke(s, m); }
        internal static void RaiseUnloaded(Scene s) { sceneUnloaded?.Invoke(s); }

        public static int sceneCount { get { return EngineLoop.LoadedScenes.Count; } }
        public static Scene GetSceneAt(int index) { return new Scene(EngineLoop.LoadedScenes[index]); }
        public static Scene GetActiveScene() { return new Scene(EngineLoop.ActiveScene); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            var old = GetActiveScene();
            EngineLoop.ActiveScene = scene.data;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(EngineLoop.LoadedScenes.LastOrDefault(s => s.name == name));
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineLoop.RequestLoad(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return EngineLoop.RequestLoad(sceneName, mode); }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return EngineLoop.RequestUnload(GetSceneByName(sceneName).data); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return EngineLoop.RequestUnload(scene.data); }
        public static bool UnloadScene(string sceneName) { return UnloadSceneAsync(sceneName) != null; }
    }
}
