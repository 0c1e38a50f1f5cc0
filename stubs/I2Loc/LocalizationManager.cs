// Stand-in for the I2 Localization plug-in (I2.Loc): a few languages and terms; the chosen
// language is kept in PlayerPrefs under "I2 Language", as the plug-in does.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static readonly List<string> languages = new List<string> { "English", "Polish", "Russian" };
        static readonly string[] codes = { "en", "pl", "ru" };
        static readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>
        {
            { "gameplay/czas", new[] { "Time", "Czas", "Время" } },
            { "tutorial/tutorial", new[] { "Tutorial", "Samouczek", "Обучение" } },
            { "notifications/timeshift", new[] { "Your time shift is full again!", "Twój czas jest znów pełny!", "Замедление времени снова заполнено!" } },
            { "notifications/gift", new[] { "A friend sent you a gift!", "Znajomy wysłał ci prezent!", "Друг прислал вам подарок!" } },
        };
        static string current;

        public static List<string> GetAllLanguages()
        {
            return new List<string>(languages);
        }

        public static string CurrentLanguage
        {
            get
            {
                if (current == null)
                {
                    current = PlayerPrefs.GetString("I2 Language", languages[0]);
                    if (!languages.Contains(current)) current = languages[0];
                }
                return current;
            }
            set
            {
                if (!languages.Contains(value) || value == CurrentLanguage) return;
                current = value;
                PlayerPrefs.SetString("I2 Language", value);
            }
        }

        public static string CurrentLanguageCode { get { return codes[languages.IndexOf(CurrentLanguage)]; } }

        /// <summary>The term in the current language, or null when there is none.</summary>
        public static string GetTermTranslation(string term)
        {
            string[] translations;
            return term != null && terms.TryGetValue(term, out translations) ? translations[languages.IndexOf(CurrentLanguage)] : null;
        }
    }

    public static class ScriptLocalization
    {
        /// <summary>The translation of term, or the term itself where there is none.</summary>
        public static string Get(string term)
        {
            return LocalizationManager.GetTermTranslation(term) ?? term;
        }
    }
}
