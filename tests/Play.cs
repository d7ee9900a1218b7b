// Test helper: a fresh play session of the game for each test, with its own empty save folder, run through the
// start program's own commands; the log is captured.
using System;
using System.IO;
using System.Threading;
using Five.Module.Launcher;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Follower.Tests
{
    /// <summary>
    /// Sessions share static engine state, the data-path variable and Debug.output, so test
    /// parallelisation is switched off for the assembly.
    /// </summary>
    public sealed class Play : IDisposable
    {
        public readonly StringWriter Log = new StringWriter();
        /// <summary>
        /// A new folder per instance keeps one test's saves out of another's.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "follower-tests", Guid.NewGuid().ToString("N"));
        int sessionLog;   // where the log of the running session begins

        public Play(bool start = true)
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
            Debug.output = Log;
            Reset();
            UnityEngine.Random.InitState(7);   // the same bots and spawns every run
            // Passing false lets a test prepare state before the game starts.
            if (start) Example.Program.Start();
        }

        /// <summary>Ends this session and starts the game again on the same save, as a player reopening it.</summary>
        public void Restart()
        {
            Reset();
            Example.Program.Start();
        }

        /// <summary>Firebase's dependency check calls back on a worker thread, in real time, as in Unity: once this session
        /// started it, waits for that callback, so that it neither races the session's frames nor lands in the next session.</summary>
        public void AwaitFirebase()
        {
            // The search starts at sessionLog, so only this session's Firebase start is awaited,
            // not an earlier session's.
            if (Log.ToString().IndexOf("Firebase: initialised", sessionLog, StringComparison.Ordinal) >= 0)
                SpinWait.SpinUntil(() => FirebaseLauncher.IsInitialized);
        }

        void Reset()
        {
            // The wait must come before the reset, or the callback could land in the next session.
            AwaitFirebase();
            sessionLog = Log.ToString().Length;
            EngineLoop.Reset(typeof(SceneTable).Assembly);
        }

        public void Run(params string[] commands)
        {
            var console = Console.Out;
            Console.SetOut(Log);
            // Console output is restored even if a command throws.
            try { foreach (var c in commands) Example.Commands.Run(c); }
            finally { Console.SetOut(console); }
        }

        public void Dispose()
        {
            AwaitFirebase();
            Debug.output = null;
            EngineLoop.Reset(typeof(SceneTable).Assembly);
            // A folder still in use is left behind rather than failing the test.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
