/*
 * Shows a smoothed frame time and frame rate in the bottom-left corner using the immediate-mode
 * GUI.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    private float deltaTime;

    private void Update()
    {
        // Moves 10% toward the latest unscaled frame time, so a 0.02 s average and a 0.03 s frame
        // give 0.021 s.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    private void OnGUI()
    {
        int width = Screen.width;
        int height = Screen.height;

        GUIStyle style = new GUIStyle();
        // Integer maths: a 1080-pixel-high screen gives a 43-pixel strip and font.
        Rect rect = new Rect(0, height - height * 4 / 100, width, height * 4 / 100);
        style.alignment = TextAnchor.LowerLeft;
        style.fontSize = height * 4 / 100;
        style.normal.textColor = new Color(0f, 0f, 0.5f, 1f);

        float msec = deltaTime * 1000f;
        float fps = 1f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
