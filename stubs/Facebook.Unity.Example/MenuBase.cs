// Stand-in for the Facebook SDK example scenes' base menu (Facebook.Unity.Example.MenuBase): OnGUI draws the
// subclass's GetGui with GUILayout; results are written to the log.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        protected abstract void GetGui();

        private void OnGUI()
        {
            GetGui();
        }

        protected void LabelAndTextField(string label, ref string text)
        {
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
