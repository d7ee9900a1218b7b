// Stand-in for Unity's Debug: log messages go to a text writer (Console.Out by default), one line each; drawing is a no-op.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        // Where messages go; null (the default) means the current Console.Out. Tests may set it to capture logs.
        public static TextWriter output;

        /// <summary>
        /// Always true in this stub, unlike Unity, which gives false in a non-development player
        /// build.
        /// </summary>
        public static bool isDebugBuild => true;

        static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            (output ?? Console.Out).WriteLine(prefix + text);
        }

        static string Format(string format, object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception)
        {
            if (exception == null) { Write("Exception: ", null); return; }
            // Unity prints the stack with the message; its first lines say where the exception was thrown.
            var stack = (exception.StackTrace ?? "").Split('\n');
            Write("Exception: ", exception.GetType().Name + ": " + exception.Message + "\n " + string.Join("\n ", stack, 0, Math.Min(3, stack.Length)).TrimEnd());
        }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void LogFormat(string format, params object[] args) { Write("", Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", Format(format, args)); }

        /// <summary>
        /// A failed assertion is written as an error line here, unlike Unity, which logs it with
        /// LogType.Assert.
        /// </summary>
        public static void Assert(bool condition) { if (!condition) Write("Error: ", "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Error: ", message); }
        public static void Assert(bool condition, object message, Object context) { Assert(condition, message); }

        // No renderer: drawing and pausing the editor do nothing.
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        public static void Break() { }
    }
}
