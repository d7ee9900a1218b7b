/*
 * Sets the Max SDK key and starts initialisation once per process. The callback passed to
 * SetOnSdkInitialized is subscribed first.
 */
using System;
using UnityEngine;

namespace Five.Module.Launcher
{
    public class MaxLauncher : ILauncher
    {
        private static bool isLaunched;
        public static bool IsLaunched => isLaunched;

        private string sdkKey;
        private Action<MaxSdkBase.SdkConfiguration> onSdkInitialized;

        public MaxLauncher(string sdkKey)
        {
            this.sdkKey = sdkKey;
        }

        public MaxLauncher SetOnSdkInitialized(Action<MaxSdkBase.SdkConfiguration> onSdkInitialized)
        {
            this.onSdkInitialized = onSdkInitialized;
            return this;
        }

        public float GetProgress()
        {
            return 1.0f;
        }

        public void Launch(GameObject go)
        {
            if (isLaunched)
                return;
            
            // Subscribed before InitializeSdk so the handler is attached before the event can
            // fire. SetOnSdkInitialized must therefore be called before Launch.
            MaxSdkCallbacks.OnSdkInitializedEvent += onSdkInitialized;

            MaxSdk.SetSdkKey(sdkKey);
            MaxSdk.InitializeSdk();

            isLaunched = true;
        }
    }
}
