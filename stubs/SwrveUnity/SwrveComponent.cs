// Stand-in for the Swrve Unity SDK (SwrveUnity): the component sets Instance on Awake; Init marks the SDK initialised
// at once, and on the component's next Update the SDK reports its (empty) resources once through
// ResourcesUpdatedCallback, so a callback added right after Init is called. Nothing is sent anywhere.
using System;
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
        internal bool resourcesReported;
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
