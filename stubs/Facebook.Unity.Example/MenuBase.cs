// Stand-in for the Facebook SDK example scenes' base menu (Facebook.Unity.Example.MenuBase): OnGUI draws the
// subclass's GetGui with GUILayout; results are written to the log. Typing: the start program's `type` reaches only
// TMP_InputFields, so a test or the start program may set MenuBase.typed, which the next LabelAndTextField takes.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        // Text waiting to be typed into the next LabelAndTextField; nothing in the game sets it.
        public static string typed;

        static MenuBase() { EngineLoop.OnReset.Add(() => typed = null); }

        protected abstract void GetGui();

        private void OnGUI()
        {
            GetGui();
        }

        protected void LabelAndTextField(string label, ref string text)
        {
            if (typed != null)
            {
                text = typed;
                typed = null;
            }
            GUILayout.BeginHorizontal();
            GUILayout.Label(label);
            text = GUILayout.TextField(text);
            GUILayout.EndHorizontal();
        }

        protected bool Button(string label)
        {
            return GUILayout.Button(label);
        }

        protected void HandleResult(IResult result)
        {
            if (result == null) Debug.Log("Facebook result: none");
            else if (!string.IsNullOrEmpty(result.Error)) Debug.Log("Facebook result: error: " + result.Error);
            else Debug.Log("Facebook result: " + result.RawResult);
        }
    }
}
