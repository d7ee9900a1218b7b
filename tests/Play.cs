// Test helper: a fresh play session of the game for each test, with its own empty save folder, run through the
// start program's own commands; the log is captured.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Follower.Tests
{
    public sealed class Play : IDisposable
    {
        public readonly StringWriter Log = new StringWriter();
        readonly string folder = Path.Combine(Path.GetTempPath(), "follower-tests", Guid.NewGuid().ToString("N"));

        public Play(bool start = true)
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
            Debug.output = Log;
            EngineLoop.Reset(typeof(SceneTable).Assembly);
            UnityEngine.Random.InitState(7);   // the same bots and spawns every run
            if (start) Example.Program.Start();
        }

        /// <summary>Ends this session and starts the game again on the same save, as a player reopening it.</summary>
        public void Restart()
        {
            EngineLoop.Reset(typeof(SceneTable).Assembly);
            Example.Program.Start();
        }

        public void Run(params string[] commands)
        {
            var console = Console.Out;
            Console.SetOut(Log);
            try { foreach (var c in commands) Example.Commands.Run(c); }
            finally { Console.SetOut(console); }
        }

        public void Dispose()
        {
            Debug.output = null;
            EngineLoop.Reset(typeof(SceneTable).Assembly);
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
