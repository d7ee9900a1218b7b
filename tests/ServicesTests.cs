/*
 * Checks the services brought up at start. The listed SDKs must log their initialisation and
 * EzLauncher's progress must reach its total. Tracker must hold events until the menu's ready
 * event and then log them in order. Swrve user resources must override the defaults that
 * RemoteVars returns.
 */
using System.Collections.Generic;
using Albeza;
using Five;
using Five.Module;
using SwrveUnity;
using Xunit;

namespace Follower.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void StartLaunchesEverySdkUntilEzLauncherIsComplete()
        {
            using (var play = new Play())
            {
                // Firebase reports from a worker thread in real time, so the test waits for it
                // before reading the progress.
                play.AwaitFirebase();
                play.Run("wait 0.5");
                // Current progress equal to the total means every launcher has reported.
                Assert.Equal(6f, EzLauncher.TotalProgress);
                Assert.Equal(EzLauncher.TotalProgress, EzLauncher.CurrentProgress);
                var log = play.Log.ToString();
                foreach (var sdk in new[] { "Firebase: initialised", "Facebook: initialised", "AppsFlyer: init(", "Store: initialised", "Max: initialised", "Swrve: initialised", "AppController: SDKs launched" })
                    Assert.Contains(sdk, log);
            }
        }

        [Fact]
        public void TrackerQueuesEventsUntilTheMenuFlushesThem()
        {
            using (var play = new Play())
            {
                Tracker.Instance.Log("test.beforeFlush", Tracker.PayloadBasic());
                // An event logged before the flush is held back, not written.
                Assert.DoesNotContain("test.beforeFlush", play.Log.ToString());
                play.Run("wait 3");
                var log = play.Log.ToString();
                // Held events are written before the menu's gameplayReady event.
                Assert.True(log.IndexOf("Tracker: test.beforeFlush") < log.IndexOf("Tracker: ui.gameplayReady"));
                Tracker.Instance.Log("test.afterFlush");
                // After the flush, events are logged right away.
                Assert.Contains("Tracker: test.afterFlush", play.Log.ToString());
            }
        }

        [Fact]
        public void RemoteVarsPreferSwrveResourcesWhereGiven()
        {
            using (var play = new Play())
            {
                play.Run("wait 0.2");
                SwrveComponent.Instance.SDK.ResourceManager.UserResources["game_time_classic"] = new Dictionary<string, string> { { "time", "45" } };
                Assert.Equal(45f, RemoteVars.Get<float>("game_time_classic", "time"));
                // With no Swrve resource for solo, the value falls back to its default of 60.
                Assert.Equal(60f, RemoteVars.Get<float>("game_time_solo", "time"));
            }
        }
    }
}
