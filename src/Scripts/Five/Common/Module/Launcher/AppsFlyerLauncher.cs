/*
 * Wraps AppsFlyer setup as a launcher. The constructor stores the app id and dev key, and the
 * chained setters apply the debug and sandbox flags immediately. Launch initialises the SDK and
 * registers the in-app validation listener once per process, because isLaunched is static.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Five.Module.Launcher
{
    public class AppsFlyerLauncher : ILauncher
	{ 
        private static bool isLaunched;
        public static bool IsLaunched => isLaunched;

        private string appId;
        private string devKey;

        public AppsFlyerLauncher SetIsDebug(bool isDebug)
        {
            AppsFlyer.setIsDebug(isDebug);
            return this;
        }

        public AppsFlyerLauncher SetIsSandbox(bool isSandbox)
        {
            AppsFlyer.setIsSandbox(isSandbox);
            return this;
        }

        public AppsFlyerLauncher(string appId, string devKey)
        {
            this.appId = appId;
            this.devKey = devKey;
        }
        
        /// <summary>
        /// Always 1, so EzLauncher never waits on this launcher.
        /// </summary>
        public float GetProgress()
        {
            return 1.0f;
        }

        public void Launch(GameObject go)
        {
            if (isLaunched)
                return;

            AppsFlyer.setAppsFlyerKey(devKey);
            AppsFlyer.setAppID(appId);
            AppsFlyer.init(devKey);

            // The object name matches the first argument of createValidateInAppListener below.
            var obj = new GameObject("AppsFlyerTrackerCallbacks");
            obj.AddComponent<AppsFlyerTrackerCallbacks>();
            UnityEngine.Object.DontDestroyOnLoad(obj);
            AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
            
            isLaunched = true;
        }
    }
}
