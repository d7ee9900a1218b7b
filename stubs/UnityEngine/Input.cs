// Stand-in for Unity's Input: one touch (the mouse button 0) that the start program's `drag` drives; the touch
// reaches the active EventTriggers as pointer-down, begin-drag, drag, end-drag and pointer-up events.
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Input
    {
        static bool held;
        static int downFrame = -1, upFrame = -1;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return held ? 1 : 0; } }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && downFrame == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && upFrame == Time.frameCount; }
        /// <summary>
        /// Axes and keys never read input in this stub. GetAxis always gives 0 and GetKeyDown and
        /// GetKey always give false, where Unity reports the device's state.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKey(KeyCode key) { return false; }

        /// <summary>Touches the middle of the screen, drags by delta pixels over 0.1 s, holds, then lets go.</summary>
        public static void Drag(Vector2 delta, float holdSeconds)
        {
            var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
            var data = new PointerEventData(EventSystem.current) { position = start, pressPosition = start };
            mousePosition = start; held = true; downFrame = Time.frameCount + 1;
            Send(t => t.OnPointerDown(data));
            EngineLoop.Step();
            Send(t => t.OnBeginDrag(data));
            const int moveFrames = 6;
            for (var i = 1; i <= moveFrames; i++)
            {
                var previous = data.position;
                data.position = start + delta * (i / (float)moveFrames);
                data.delta = data.position - previous;
                mousePosition = data.position;
                Send(t => t.OnDrag(data));
                EngineLoop.Step();
            }
            data.delta = Vector2.zero;
            EngineLoop.Run(holdSeconds);
            held = false; upFrame = Time.frameCount + 1;
            Send(t => t.OnEndDrag(data));
            Send(t => t.OnPointerUp(data));
            EngineLoop.Step();
        }

        static void Send(System.Action<EventTrigger> send)
        {
            foreach (var trigger in Object.FindObjectsOfType<EventTrigger>().Where(t => t.isActiveAndEnabled)) EngineLoop.Guard(() => send(trigger));
        }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, Mouse0 = 323 }
}
