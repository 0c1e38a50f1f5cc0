/*
 * Localisation helpers. TranslateTermList maps each term through ScriptLocalization.Get into a new
 * array of the same length and order, and AutoTranslatedTermList caches such a translation per
 * language.
 */
using System.Collections.Generic;

namespace I2.Loc
{
    public static class AiUtilities
    {
        #region Translations

        static public string[] TranslateTermList(string[] terms)
        {
            string[] result = new string[terms.Length];
            for (int i = 0; i < terms.Length; i++)
            {
                result[i] = ScriptLocalization.Get(terms[i]);
            }
            return result;
        }

        static public string[] TranslateTermList(List<string> terms)
        {
            return TranslateTermList(terms.ToArray());
        }

        public class AutoTranslatedTermList
        {
            public string[] terms;
            string lastLanguageCode;
            string[] _names;

            public string[] names
            {
                get
                {
                    // Retranslates only when the current language code differs from the cached
                    // one, so edits to terms show up only after a language change; terms must be
                    // set before names is first read.
                    if (lastLanguageCode == null || lastLanguageCode != LocalizationManager.CurrentLanguageCode)
                    {
                        lastLanguageCode = LocalizationManager.CurrentLanguageCode;
                        _names = TranslateTermList(terms);
                    }
                    return _names;
                }
            }
        }
        #endregion
    }
}
