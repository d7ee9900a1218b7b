// The start program: it plays the Unity player's part and no more. It registers the game's scene table, starts
// scene Main and runs the player's commands, one a line, from standard input or from the file named as its argument.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Follower.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // A file argument is read instead of standard input; the file is not closed before
            // exit.
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            // The scene is started before the first command, so commands always run against a live
            // session.
            Start();
            string line;
            // Stops at the end of input or once the engine has asked to quit, whichever comes
            // first.
            while ((line = input.ReadLine()) != null && !EngineLoop.quitRequested)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped, and they are not echoed.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                // Each command is echoed with "> " so the output reads as a transcript.
                Console.WriteLine("> " + line);
                // Only quit returns false; an unknown or malformed command is reported and the
                // loop goes on.
                if (!Commands.Run(line)) break;
            }
            return 0;
        }

        public static void Start() { Start(Global.SceneMain); }

        /// <summary>Starts a play session at this scene, alone, as pressing Play in the editor with that scene open.</summary>
        public static void Start(string scene)
        {
            // The engine is reset before the scene table is registered, and both happen before the
            // scene starts.
            EngineLoop.Reset(typeof(SceneTable).Assembly);
            SceneTable.Register();
            EngineLoop.Start(scene);
        }
    }

    public static class Commands
    {
        /// <summary>Runs one command line; false when it asks to quit.</summary>
        public static bool Run(string line)
        {
            // Splits at the first space only. "click A.B x y" gives the command "click" and the
            // argument "A.B x y".
            var parts = line.Split(new[] { ' ' }, 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait":
                    // Parsed with the invariant culture, so "0.5" works under any locale. Negative
                    // or unparsable values are reported and do not advance time.
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) || seconds < 0)
                        Report("wait needs a number of seconds, not '" + arg + "'");
                    else EngineLoop.Run(seconds);
                    return true;
                case "click": Click(arg); return true;
                case "press": Press(arg); return true;
                case "type": Type(arg); return true;
                case "drag": Drag(arg); return true;
                case "screen": Screen(); return true;
                case "prefs": Prefs(); return true;
                case "open":
                    // Registers the scene table when nothing has been started yet, so the name
                    // check below can succeed.
                    if (EngineLoop.Scenes.Count == 0) SceneTable.Register();
                    if (!EngineLoop.Scenes.ContainsKey(arg)) Report("no scene named '" + arg + "'");
                    else Program.Start(arg);
                    return true;
                case "quit": return false;
                default: Report("unknown command '" + parts[0] + "' (wait, click, press, type, drag, screen, prefs, open, quit)"); return true;
            }
        }

        static void Report(string message) { Console.WriteLine("! " + message); }

        static IEnumerable<T> Active<T>() where T : Component
        {
            // Components that are not Behaviours have no enabled flag and always pass.
            return UnityEngine.Object.FindObjectsOfType<T>().Where(c => !(c is Behaviour b) || b.enabled);
        }

        // On screen: active, and not shrunk to nothing by its own or a parent's scale.
        static IEnumerable<T> Shown<T>() where T : Component
        {
            return Active<T>().Where(c => { var s = c.transform.lossyScale; return s.x != 0f && s.y != 0f; });
        }

        static void Click(string arg)
        {
            // The first word must be Type.Method. Anything after it picks among buttons by their
            // name or by a persistent argument.
            var parts = arg.Split(new[] { ' ' }, 2);
            var name = parts[0].Split('.');
            if (name.Length != 2) { Report("click needs Type.Method, not '" + parts[0] + "'"); return; }
            var wanted = parts.Length > 1 ? parts[1] : null;
            foreach (var button in Active<UnityEngine.UI.Button>())
                for (var i = 0; i < button.onClick.GetPersistentEventCount(); i++)
                {
                    var target = button.onClick.GetPersistentTarget(i);
                    // Matches by the target's class name and the method name of one persistent
                    // listener, for example "click Shop.Buy".
                    if (target == null || target.GetType().Name != name[0] || button.onClick.GetPersistentMethodName(i) != name[1]) continue;
                    if (target is Behaviour b && !b.isActiveAndEnabled) continue;
                    // With no filter, the first matching button wins.
                    if (wanted != null && button.name != wanted && !button.onClick.PersistentArgumentIs(i, wanted)) continue;
                    // A match that is not interactable ends the search with a report; later
                    // buttons are not tried.
                    if (!button.interactable) { Report("the button " + button.name + " is not interactable"); return; }
                    // This invokes every listener on the button, not only the one that matched.
                    button.onClick.Invoke();
                    return;
                }
            Report("no active button is bound to " + parts[0] + (wanted == null ? "" : " " + wanted));
        }

        static void Press(string label)
        {
            foreach (var button in Active<UnityEngine.UI.Button>())
            {
                var text = button.GetComponentInChildren<TMPro.TMP_Text>();
                // Matches the GameObject name or the text of the first child text component.
                if (button.name != label && (text == null || text.text != label)) continue;
                if (!button.interactable) { Report("the button " + label + " is not interactable"); return; }
                button.onClick.Invoke();
                return;
            }
            // Fallbacks in order: the open popup, then the immediate-mode GUI.
            if (MNPopup.current != null && MNPopup.current.Press(label)) return;
            if (GUI.Press(label)) return;
            Report("no active button named or labelled '" + label + "'");
        }

        static void Type(string text)
        {
            // Only the first active input field is used.
            var field = Active<TMPro.TMP_InputField>().FirstOrDefault();
            if (field == null)
            {
                if (!GUI.Type(text)) Report("no active input field");
                return;
            }
            field.text = text;
            // onEndEdit is raised as if the player had finished typing.
            field.onEndEdit.Invoke(text);
        }

        static void Drag(string arg)
        {
            var parts = arg.Split(' ');
            // Needs exactly three numbers, and the hold time must not be negative. Example: "drag
            // 100 0 0.5".
            if (parts.Length != 3 || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var dx)
                || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var dy)
                || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var hold) || hold < 0)
            {
                Report("drag needs DX DY SECONDS, not '" + arg + "'");
                return;
            }
            Input.Drag(new Vector2(dx, dy), hold);
        }

        static void Screen()
        {
            // Lists the name of every loaded scene in order.
            Console.WriteLine("scenes: " + string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)));
            foreach (var text in Shown<TMPro.TMP_Text>())
                if (!string.IsNullOrEmpty(text.text)) Console.WriteLine("  " + Path(text.transform) + ": " + text.text.Replace("\n", " "));
            foreach (var field in Shown<TMPro.TMP_InputField>()) Console.WriteLine("  " + Path(field.transform) + " [input]: " + field.text);
            // Sliders are printed with two decimals: 0.5 becomes 0.50.
            foreach (var slider in Shown<UnityEngine.UI.Slider>()) Console.WriteLine("  " + Path(slider.transform) + " [bar]: " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            foreach (var label in GUI.Labels()) Console.WriteLine("  (GUI) " + label);
            if (MNPopup.current != null)
                Console.WriteLine("  (popup) " + MNPopup.current.title + " - " + MNPopup.current.message + " [" + string.Join(", ", MNPopup.current.labels) + "]");
        }

        static string Path(Transform t)
        {
            var names = new List<string>();
            // Walks up to the root and prepends each name, giving for example Canvas/Panel/Title.
            for (; t != null; t = t.parent) names.Insert(0, t.name);
            return string.Join("/", names);
        }

        static void Prefs()
        {
            // Sorted by key. When SecurePrefs.Peek gives a value for a key, that value is printed
            // instead of the stored one.
            foreach (var pair in PlayerPrefs.All().OrderBy(p => p.Key))
                Console.WriteLine("  " + pair.Key + " = " + (Five.SecurePrefs.Peek(pair.Key) ?? pair.Value));
        }
    }
}
