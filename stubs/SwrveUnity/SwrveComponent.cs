// Stand-in for the Swrve Unity SDK (SwrveUnity): the component sets Instance on Awake; Init marks the SDK initialised
// at once, and on the component's next Update the SDK reports its (empty) resources once through
// ResourcesUpdatedCallback, so a callback added right after Init is called. Nothing is sent anywhere; the user
// resources (A/B test values by resource and attribute) are none unless a test gives some.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SwrveUnity
{
    public class SwrveConfig { }

    public interface ISwrvePushNotificationListener { }

    public class SwrveSDK
    {
        public bool Initialised { get; internal set; }
        public ISwrvePushNotificationListener PushNotificationListener { get; set; }
        public Action ResourcesUpdatedCallback;
        public SwrveResourceManager ResourceManager = new SwrveResourceManager();
        internal bool resourcesReported;
    }

    public class SwrveResourceManager
    {
        /// <summary>The user resources the server would have sent: resource → attribute → value (none here).</summary>
        public readonly Dictionary<string, Dictionary<string, string>> UserResources = new Dictionary<string, Dictionary<string, string>>();

        public T GetResourceAttribute<T>(string resourceId, string attributeName, T defaultValue)
        {
            return UserResources.TryGetValue(resourceId, out var attributes) && attributes.TryGetValue(attributeName, out var value)
                ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
        }
    }

    public class SwrveComponent : MonoBehaviour
    {
        public static SwrveComponent Instance;

        public SwrveSDK SDK;

        static SwrveComponent() { EngineLoop.OnReset.Add(() => Instance = null); }

        private void Awake()
        {
            Instance = this;
            SDK = new SwrveSDK();
        }

        public void Init(int appId, string apiKey, SwrveConfig config = null)
        {
            SDK.Initialised = true;
            Debug.Log("Swrve: initialised");
        }

        private void Update()
        {
            if (SDK == null || !SDK.Initialised || SDK.resourcesReported) return;
            SDK.resourcesReported = true;
            SDK.ResourcesUpdatedCallback?.Invoke();
        }

        private void OnDestroy()
        {
            if (Instance == this) Instance = null;
        }
    }
}
