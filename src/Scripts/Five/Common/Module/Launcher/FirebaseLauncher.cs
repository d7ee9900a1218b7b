/*
 * Checks Firebase dependencies and publishes the result through two static flags: IsAvailable says
 * the SDK can be used, and IsInitialized says the check has finished. The continuation can run off
 * the main thread, so both flags are volatile.
 */
using System;
using System.Threading.Tasks;
using Firebase;
using UnityEngine;

namespace Five.Module.Launcher
{
    public class FirebaseLauncher : ILauncher
    {
        private static volatile bool isAvailable;
        public static bool IsAvailable => isAvailable;

        private static volatile bool isInitialized;
        public static bool IsInitialized => isInitialized;

        public FirebaseLauncher()
        {
            
        }

        public float GetProgress()
        {
            return isInitialized ? 1 : 0;
        }

        public void Launch(GameObject go)
        {
            if (isInitialized)
                return;

            Firebase.FirebaseApp.CheckDependenciesAsync().ContinueWith(task =>
            {
                // A faulted or cancelled task maps to UnavailableOther, so Result is read only
                // after a successful run.
                Firebase.DependencyStatus dependencyStatus = task.Status == TaskStatus.RanToCompletion ? task.Result : Firebase.DependencyStatus.UnavailableOther;
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    isAvailable = true;
                    // Set a flag here indicating that Firebase is ready to use by your
                    // application.
                }
                else
                {
                    UnityEngine.Debug.LogError(System.String.Format(
                      "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                    // Firebase Unity SDK is not safe to use here.
                }
                // Set in both branches, so GetProgress reaches 1 even when Firebase cannot be
                // used.
                isInitialized = true;
            });
        }
    }
}
