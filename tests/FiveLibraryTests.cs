/*
 * Unit tests for the Five and Albeza helpers: the ActionQueue, the Blueprint slot grid, number and
 * timer formatting, recursive layer setting and CameraEx fitting. Tests that create GameObjects or
 * a Camera first open a Play harness without starting the game, so those objects can exist.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Albeza;
using Five;
using UnityEngine;
using Xunit;

namespace Follower.Tests
{
    public class FiveLibraryTests
    {
        [Fact]
        public void ActionQueueRunsOneActionAtATimeInOrder()
        {
            var calls = new List<string>();
            var done = false;
            var queue = new ActionQueue();
            // Action a reports completion only once done is true, so it keeps getting update calls
            // until then. Action b cannot start while a is still running.
            queue.Enqueue(new ActionQueue.Action { start = () => calls.Add("a.start"), update = () => calls.Add("a.update"), completed = () => done });
            queue.Enqueue(new ActionQueue.Action { start = () => calls.Add("b.start"), completed = () => true });
            // The first three Updates give a.start and two a.update calls. Once done is set, a
            // ends without a third update, and by the sixth Update b has started, completed and
            // left the queue.
            queue.Update();
            queue.Update();
            queue.Update();
            done = true;
            queue.Update();
            Assert.False(queue.IsEmpty);
            queue.Update();
            queue.Update();
            Assert.True(queue.IsEmpty);
            Assert.Equal(new[] { "a.start", "a.update", "a.update", "b.start" }, calls);
        }

        /// <summary>
        /// A 2 by 1 pattern whose cell at x holds 7 + x, so the first row gets 7 and then 8.
        /// </summary>
        class Pattern : Blueprint<int>.IPattern
        {
            public int GetSizeX() { return 2; }
            public int GetSizeY() { return 1; }
            public int GetData(int x, int y) { return 7 + x; }
        }

        [Fact]
        public void BlueprintDrawsEverySlotOnceUntilReleased()
        {
            var grid = new Blueprint<int>(3, 2);
            // Six draws from a 3 by 2 grid return six distinct slots, so a retained slot is never
            // handed out twice. Only after ReleaseAllSlots can a slot be drawn again.
            var drawn = Enumerable.Range(0, 6).Select(_ => grid.RetainRandomSlot()).ToList();
            Assert.Equal(6, drawn.Distinct().Count());
            grid.ReleaseAllSlots();
            Assert.NotNull(grid.RetainRandomSlot());

            // ApplyPattern writes only the pattern's 2 by 1 area, so (2,0) keeps 0. Clear later
            // resets (2,1) to enabled with data 0, even though it was set with false.
            grid.Set(2, 1, 5, false);
            grid.ApplyPattern(new Pattern());
            Assert.Equal(new[] { 7, 8, 0 }, new[] { grid.Get(0, 0).data, grid.Get(1, 0).data, grid.Get(2, 0).data });
            grid.Clear();
            Assert.True(grid.Get(2, 1).enabled && grid.Get(2, 1).data == 0 && grid.Get(0, 0).data == 0);
        }

        [Fact]
        public void ExtensionsFormatTimersAndLayers()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // The invariant culture fixes the group separator to a comma, and 1234.6 rounds to
            // 1,235. The finally block restores the thread's culture for later tests.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("1,234,567", 1234567L.Format());
                Assert.Equal("1,235", 1234.6f.Format());
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            // 90061 s is 1 d 1 h 1 m 1 s, but the day form shows no seconds. 3725 s is 1 h 2 m 5
            // s. 86400 s is exactly one day after the Unix epoch.
            Assert.Equal("1d 1h 1m", 90061L.ToTimer());
            Assert.Equal("1h 2m 5s", 3725L.ToTimer());
            Assert.Equal(86400L, new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc).UnixSeconds());

            using (new Play(start: false))
            {
                var root = new GameObject("root");
                var ui = new GameObject("ui") { layer = 5 };
                var other = new GameObject("other");
                ui.transform.SetParent(root.transform);
                other.transform.SetParent(ui.transform);
                // The second argument (5) marks a layer to keep. ui stays on 5, while its child
                // "other" still moves to 8, so the walk goes on below a skipped object.
                root.SetLayerRecursively(8, 5);
                Assert.Equal(new[] { 8, 5, 8 }, new[] { root.layer, ui.layer, other.layer });
            }
        }

        [Fact]
        public void CameraExFitsTheWholeViewOnScreen()
        {
            using (new Play(start: false))
            {
                var camera = new GameObject("Camera").AddComponent<Camera>();
                camera.orthographic = true;
                var fit = camera.gameObject.AddComponent<CameraEx>();
                // The default size fits a view width of 10: half of 10 scaled by height over
                // width. With a 4 by 10 view, the expected size is half the height of 10, which is
                // 5.
                Assert.Equal(10f / Screen.width * Screen.height / 2f, camera.orthographicSize, 3);
                fit.viewSize = new Vector2(4, 10);
                fit.Apply();
                Assert.Equal(5f, camera.orthographicSize, 3);
                Assert.Same(camera, fit.Camera);
            }
        }
    }
}
