/*
 * Resolves tunable values in two steps: Find supplies the shipped default, and once the Swrve SDK
 * is initialized that default is passed to the resource manager as the fallback argument for the
 * same group and key. The resulting string is then converted to T.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Five.Module.Launcher;
using SwrveUnity;
using UnityEngine;

namespace Five
{
    // Remote-tunable settings: Get<T>(group, key) reads the value from Swrve's user resources (resource = group,
    // attribute = key) when they give it, else from the defaults shipped in Resources/remote_vars.json ({"group": {"key": "value"}}).
    public static class RemoteVars
    {
        /// <summary>
        /// Loaded once, on the first Find. It stays an empty map when the asset is absent, so every
        /// key then reads null and Get returns default(T) with a warning.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> defaults;

        public static T Get<T>(string group, string key)
        {
            string value = Find(group, key);
            if (SwrveLauncher.IsSDKInitialized)
            {
                value = SwrveComponent.Instance.SDK.ResourceManager.GetResourceAttribute(group, key, value);
            }
            if (value == null)
            {
                Debug.LogWarning("RemoteVars: no value for " + group + "/" + key);
                return default(T);
            }
            // Invariant culture makes "0.5" parse as 0.5 whatever the device locale is; text that
            // does not parse as T throws from Convert.ChangeType.
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        private static string Find(string group, string key)
        {
            if (defaults == null)
            {
                defaults = new Dictionary<string, Dictionary<string, string>>();
                TextAsset file = Resources.Load<TextAsset>("remote_vars");
                if (file != null)
                {
                    defaults = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(file.text);
                }
            }
            Dictionary<string, string> values;
            string value;
            return defaults.TryGetValue(group, out values) && values.TryGetValue(key, out value) ? value : null;
        }
    }
}
