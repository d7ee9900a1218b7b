/*
 * Looks up the game's texts by key in a fixed table of four languages. The current language is an
 * index stored in PlayerPrefs and clamped on every read. GetText falls back to the key itself, and
 * NextLanguage cycles the stored index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Five
{
    // The game's texts in each language. The API is static; the component only lets a scene hold it.
    // The chosen language is kept in PlayerPrefs.
    public class Localization : MonoBehaviour
    {
        private class Language
        {
            public string name;
            public Dictionary<string, string> texts;
        }

        private const string PrefsKey = "localization_language";

        /// <summary>
        /// Each language must hold the same keys; a key missing in one language shows as the raw
        /// key there.
        /// </summary>
        private static readonly Language[] languages =
        {
            new Language
            {
                name = "English",
                texts = new Dictionary<string, string>
                {
                    { "loading_ellipsis", "Loading..." },
                }
            },
            new Language
            {
                name = "Français",
                texts = new Dictionary<string, string>
                {
                    { "loading_ellipsis", "Chargement..." },
                }
            },
            new Language
            {
                name = "Español",
                texts = new Dictionary<string, string>
                {
                    { "loading_ellipsis", "Cargando..." },
                }
            },
            new Language
            {
                name = "Bahasa Indonesia",
                texts = new Dictionary<string, string>
                {
                    { "loading_ellipsis", "Memuat..." },
                }
            },
        };

        private static Language Current
        {
            // Clamped on every read: a stored 7 reads as index 3 (Bahasa Indonesia), a negative
            // value as 0, and no key at all as 0 (English).
            get { return languages[Mathf.Clamp(PlayerPrefs.GetInt(PrefsKey, 0), 0, languages.Length - 1)]; }
        }

        // The current language's text for the key, formatted with args; the key itself when there is none.
        public static string GetText(string key, params object[] args)
        {
            string text;
            if (!Current.texts.TryGetValue(key, out text))
                return key;

            // string.Format runs only when arguments are given, so a text with braces shows
            // verbatim when called with none.
            return args == null || args.Length == 0 ? text : string.Format(text, args);
        }

        public static string GetCurrentLanguageName()
        {
            return Current.name;
        }

        public static void NextLanguage()
        {
            // IndexOf finds Current by reference in the same array and wraps around: from index 3
            // it stores 0.
            int index = (System.Array.IndexOf(languages, Current) + 1) % languages.Length;
            PlayerPrefs.SetInt(PrefsKey, index);
            PlayerPrefs.Save();
        }
    }
}
