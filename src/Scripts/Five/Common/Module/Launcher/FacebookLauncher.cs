/*
 * Initialises the Facebook SDK if needed and logs an app activation. Progress reaches 1 once
 * initialisation has finished, whether or not it succeeded.
 */
using Facebook.Unity;
using UnityEngine;

namespace Five.Module.Launcher
{
    public class FacebookLauncher : ILauncher
    {
        private float progress;

        public FacebookLauncher()
        {

        }

        public float GetProgress()
        {
            return progress;
        }

        public void Launch(GameObject go)
        {

            if (!FB.IsInitialized)
            {
                FB.Init(InitCallback);
            }
            else
            {
                FB.ActivateApp();
                progress = 1.0f;
            }
        }

        private void InitCallback()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                Debug.Log("Failed to Initialize the Facebook SDK");
            }
            // Set even on failure, so the EzLauncher total can still reach its end.
            progress = 1.0f;
        }
    }
}
