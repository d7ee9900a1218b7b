// Stand-in for Unity's Resources: a GameObject path gives the prefab the game's prefab table builds (a template
// that never runs); a ScriptableObject is created and filled from the game's JSON file Resources/<path>.json;
// a TextAsset reads Resources/<path>.txt or .json; art (Sprite, Texture2D, AudioClip...) is a blank placeholder.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The folder that holds the game's Resources data files.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                var prefab = EngineLoop.LoadPrefab(path);
                if (prefab != null || type != typeof(Object))
                    return prefab == null || type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var file = DataFile(path, ".json", ".asset");
                if (file == null) return null;
                var so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                so.name = Path.GetFileName(path);
                return so;
            }
            if (type == typeof(TextAsset))
            {
                var file = DataFile(path, ".txt", ".json", ".csv", ".bytes");
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            if (type.IsAbstract) return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = Path.GetFileName(path);
            return asset;
        }

        static string DataFile(string path, params string[] extensions)
        {
            foreach (var ext in extensions)
            {
                var file = Path.Combine(root, path + ext);
                if (File.Exists(file)) return file;
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
