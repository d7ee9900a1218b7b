// Stand-in for Unity's immediate-mode GUI: OnGUI runs once a frame; labels and buttons drawn in a frame are kept so
// the start program can show them, and a press (by label) makes the matching GUI.Button return true in the next frame;
// typed text is what the next frame's text field returns.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUIStyleState { public Color textColor { get; set; } = Color.white; public Texture2D background { get; set; } }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { if (other != null) { alignment = other.alignment; fontSize = other.fontSize; normal.textColor = other.normal.textColor; } }
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public bool wordWrap { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUILayoutOption { }

    public static class GUI
    {
        static readonly List<string> drawn = new List<string>();
        static string pendingPress, pendingText;
        static int drawnFrame = -1;

        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;

        static void Record(string text)
        {
            if (drawnFrame != Time.frameCount)
            {
                drawnFrame = Time.frameCount;
                drawn.Clear();
            }
            drawn.Add(text);
        }

        internal static bool Pressed(string label)
        {
            Record("[" + label + "]");
            if (pendingPress == null || pendingPress != label) return false;
            pendingPress = null;
            return true;
        }

        public static bool Button(Rect position, string text) { return Pressed(text); }
        public static void Label(Rect position, string text) { Record(text); }
        public static void Label(Rect position, string text, GUIStyle style) { Record(text); }
        public static void Box(Rect position, string text) { Record(text); }
        public static string TextField(Rect position, string text)
        {
            if (pendingText != null) { text = pendingText; pendingText = null; }
            Record("<" + text + ">");
            return text;
        }

        /// <summary>Types into the OnGUI text field: true when a text field took the text in the next frame.</summary>
        public static bool Type(string text)
        {
            pendingText = text;
            EngineLoop.Step();
            var taken = pendingText == null;
            pendingText = null;
            return taken;
        }

        /// <summary>Presses the OnGUI button with this label: true when a button took the press in the next frame.</summary>
        public static bool Press(string label)
        {
            pendingPress = label;
            EngineLoop.Step();
            var taken = pendingPress == null;
            pendingPress = null;
            return taken;
        }

        /// <summary>The labels and [buttons] the last whole frame's OnGUI drew.</summary>
        public static List<string> Labels()
        {
            return drawnFrame == Time.frameCount ? new List<string>(drawn) : new List<string>();
        }
    }

    public static class GUILayout
    {
        public static void Space(float pixels) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(default(Rect), text); }
        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.TextField(default(Rect), text); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}
