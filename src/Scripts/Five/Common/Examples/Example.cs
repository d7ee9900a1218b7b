/*
 * Draws one on-screen button showing the current language name in upper case; each click switches
 * to the next language.
 */
using UnityEngine;

namespace Five.Examples
{
    public sealed class Example : MonoBehaviour
    {
        public Localization localization;

        public void OnGUI()
        {
            if (GUI.Button(new Rect(10, 10, 200, 100), Localization.GetCurrentLanguageName().ToUpper()))
            {
                Localization.NextLanguage();
            }
        }
    }
}
