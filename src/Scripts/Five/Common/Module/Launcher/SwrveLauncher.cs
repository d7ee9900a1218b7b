/*
 * Adds a Swrve component to the host object and initialises it with the app id, API key and
 * optional config. It then wires the optional push listener and resources-updated callback onto
 * the SDK. Launch does nothing once IsSDKInitialized is true, which needs the static flag, a live
 * component instance and an SDK reporting Initialised.
 */
using System;
using UnityEngine;
using SwrveUnity;
using UnityEngine.Events;

namespace Five.Module.Launcher
{
    public class SwrveLauncher : ILauncher
    {
        private static bool isLaunched;

        private int appId;
        private string apiKey;
        private SwrveConfig config;
        private ISwrvePushNotificationListener pushNotificationListener;
        private Action resourcesUpdatedCallback;

        public static bool IsLaunched => isLaunched;
        /// <summary>
        /// Checks each link in order, so reading it before Launch gives false rather than touching
        /// a missing component.
        /// </summary>
        public static bool IsSDKInitialized => isLaunched && SwrveComponent.Instance != null && SwrveComponent.Instance.SDK != null && SwrveComponent.Instance.SDK.Initialised;

        public SwrveLauncher(int appId, string apiKey, SwrveConfig config = null, ISwrvePushNotificationListener pushNotificationListener = null, Action resourcesUpdatedCallback = null)
        {
            this.appId = appId;
            this.apiKey = apiKey;
            this.config = config;
            this.pushNotificationListener = pushNotificationListener;
            this.resourcesUpdatedCallback = resourcesUpdatedCallback;
        }

        /// <summary>
        /// Always 1, so EzLauncher does not wait for Swrve initialisation.
        /// </summary>
        public float GetProgress()
        {
            return 1.0f;
        }

        public void Launch(GameObject go)
        {
            if (IsSDKInitialized)
                return;

            go.AddComponent<SwrveComponent>();
            SwrveComponent.Instance.Init(appId, apiKey, config);

            if (pushNotificationListener != null)
            {
                SwrveComponent.Instance.SDK.PushNotificationListener = pushNotificationListener;
            }

            if (resourcesUpdatedCallback != null)
            {
                SwrveComponent.Instance.SDK.ResourcesUpdatedCallback += resourcesUpdatedCallback;
            }
            
            isLaunched = true;
        }
    }
}
