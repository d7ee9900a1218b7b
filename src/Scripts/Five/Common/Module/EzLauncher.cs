/*
 * Starts a set of launchers and reports their combined progress every frame. Launch creates one
 * persistent host object on first use, stores the launchers and calls each one's Launch with that
 * host. Update sums every GetProgress, sends the average to onProgress, and stops once the sum
 * equals the launcher count, so each launcher must report exactly 1 when done.
 */
using Five.Module.Launcher;
using UnityEngine;
using UnityEngine.Events;
using DeviceOrientation = UnityEngine.DeviceOrientation;

namespace Five.Module
{
    public sealed class EzLauncher : MonoBehaviour
    {
        private static EzLauncher instance;

        public static OnProgressDelegate onProgress;
        public delegate void OnProgressDelegate(float progress);

        private static float currentProgress;
        private ILauncher[]  launchers;

        private bool isCompleted;

        public static float CurrentProgress => currentProgress;
        /// <summary>
        /// Reads instance, so it throws until Launch has created it.
        /// </summary>
        public static float TotalProgress => instance.launchers.Length;

        private void Update()
		{
            if (isCompleted)
                return;

            if (launchers != null && launchers.Length > 0)
            {
                var total = 0f;
                for (var i = 0; i < launchers.Length; i++)
                {
                    total += launchers[i].GetProgress();
                }
                onProgress?.Invoke(total / launchers.Length);

                // Holds the raw sum rather than the average, so it matches the scale of
                // TotalProgress.
                currentProgress = total;
                isCompleted = total == launchers.Length;
            }
        }

        public static void Launch(params ILauncher[] launchers)
        {
            if (instance == null)
            {
                var go = new GameObject("EzLauncher");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<EzLauncher>();
            }

            instance.isCompleted = false;
            instance.launchers = launchers;
            for (var i = 0; i < launchers.Length; i++)
            {
                launchers[i].Launch(instance.gameObject);
            }
        }
    }
}
