// Stand-in for Albeza's cross-promotion thumbnail (Albeza.UI.CrossPromo.Thumbnail): Preload/Show/Hide/Refresh are
// recorded (shown, the last screen rect) and logged; nothing is drawn.
using UnityEngine;

namespace Albeza.UI.CrossPromo
{
    public static class Thumbnail
    {
        // Whether the thumbnail would be on screen, and where (fractions of the screen; y from the top; degrees).
        public static bool shown;
        public static bool preloaded;
        public static Rect rect;
        public static float rotation;

        static Thumbnail() { EngineLoop.OnReset.Add(() => { shown = false; preloaded = false; rect = default(Rect); rotation = 0; }); }

        public static void Preload(bool show)
        {
            preloaded = true;
            Debug.Log("CrossPromo: preload");
        }

        public static void Show(float x, float y, float width, float height, float rotationDegrees)
        {
            shown = true;
            rect = new Rect(x, y, width, height);
            rotation = rotationDegrees;
            Debug.Log("CrossPromo: show at " + rect);
        }

        public static void Hide()
        {
            shown = false;
            Debug.Log("CrossPromo: hide");
        }

        public static void Refresh()
        {
            Debug.Log("CrossPromo: refresh");
        }
    }
}
