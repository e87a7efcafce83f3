// Stand-in for the I2 Localization package's language manager: the current language code, remembered in PlayerPrefs.
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private const string PrefsKey = "I2 Language";
        internal const string DefaultLanguageCode = "en-US";

        public static string CurrentLanguageCode
        {
            get { return PlayerPrefs.GetString(PrefsKey, DefaultLanguageCode); }
            set { PlayerPrefs.SetString(PrefsKey, value); }
        }
    }
}
