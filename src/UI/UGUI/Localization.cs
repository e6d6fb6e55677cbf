using System.Collections.Generic;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Texts of the UI by key in the current language, which is kept in PlayerPrefs. No language
    /// table ships in this tree, so every key is shown as the key itself.
    /// </summary>
    public static class Localization
    {
        private const string LanguageKey = "Language";
        private const string DefaultLanguage = "ENGLISH";

        private static readonly HashSet<string> reportedKeys = new HashSet<string>();
        private static string currentLanguage;

        public static string language
        {
            get
            {
                if (string.IsNullOrEmpty(currentLanguage))
                {
                    currentLanguage = PlayerPrefs.GetString(LanguageKey, DefaultLanguage);
                }
                return currentLanguage;
            }
            set
            {
                if (currentLanguage == value)
                {
                    return;
                }
                currentLanguage = value;
                PlayerPrefs.SetString(LanguageKey, value);
            }
        }

        public static string Get(string key, bool warnIfMissing = true)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }

            if (warnIfMissing && reportedKeys.Add(language + key))
            {
                Core.Debug.LogWarning("Localization key not found: '" + key + "' for language " + language);
            }
            return key;
        }
    }
}
