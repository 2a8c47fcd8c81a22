// Stand-in for I2 Localization (I2.Loc).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    /// The game's language sheet is an asset that is not here, so every term translates to
    /// itself, with its {[PARAM]} placeholders filled from the parameter managers.
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        /// Raised when the texts are localized again: the frame after LocalizeAll, or at once
        /// when the language is set.
        public static event OnLocalizeCallback OnLocalizeEvent;

        /// The game's addition to I2: raised with the language code whenever the language is set.
        public static event Action<string> onLocalizeEventWithCode;

        /// Global parameter managers, asked in order after those on the caller's object.
        public static List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

        static readonly Dictionary<string, string> codes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "English", "en" }, { "Spanish", "es" }, { "French", "fr" }, { "German", "de" }, { "Italian", "it" },
            { "Portuguese", "pt" }, { "Russian", "ru" }, { "Turkish", "tr" }, { "Arabic", "ar" }, { "Hindi", "hi" },
            { "Indonesian", "id" }, { "Japanese", "ja" }, { "Korean", "ko" }, { "Chinese", "zh" }
        };
        /// The language and its code; null until read from the choice I2 keeps in PlayerPrefs ("I2 Language").
        static string language, languageCode;
        static bool localizeScheduled;

        static LocalizationManager()
        {
            EngineLoop.OnUpdate += () => { if (localizeScheduled) DoLocalizeAll(); };
            EngineLoop.OnReset += () =>
            {
                ParamManagers.Clear();
                OnLocalizeEvent = null;
                onLocalizeEventWithCode = null;
                localizeScheduled = false;
                language = languageCode = null;
            };
        }

        public static string CurrentLanguage
        {
            get { Load(); return language; }
            set { SetLanguageAndCode(value, CodeOf(value)); }
        }

        static void Load() { if (language == null) languageCode = CodeOf(language = PlayerPrefs.GetString("I2 Language", "English")); }

        static string CodeOf(string name) { return codes.TryGetValue(name ?? "", out string c) ? c : (name ?? "").ToLowerInvariant(); }

        /// Sets the language, keeps it in PlayerPrefs as I2 does, and localizes at once: OnLocalizeEvent,
        /// then onLocalizeEventWithCode with the code.
        public static void SetLanguageAndCode(string LanguageName, string LanguageCode, bool RemoveRegionCode = true, bool Force = false)
        {
            language = LanguageName ?? "";
            languageCode = LanguageCode ?? "";
            if (RemoveRegionCode && languageCode.Contains("-")) languageCode = languageCode.Substring(0, languageCode.IndexOf('-'));
            PlayerPrefs.SetString("I2 Language", language);
            DoLocalizeAll();
            onLocalizeEventWithCode?.Invoke(languageCode);
        }

        /// Returns the term itself (no language sheet is here), with its {[PARAM]} placeholders
        /// filled when applyParameters is set: from the ILocalizationParamsManager components on
        /// localParametersRoot, then from ParamManagers; the first non-null value wins, and a
        /// placeholder nobody answers stays as it is.
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = true, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            string text = Term ?? string.Empty;
            return applyParameters ? ApplyParameters(text, localParametersRoot) : text;
        }

        /// Localizes every text again on the next frame, as I2 does while playing (calls in one
        /// frame are merged).
        public static void LocalizeAll(bool Force = false)
        {
            localizeScheduled = true;
        }

        static void DoLocalizeAll()
        {
            localizeScheduled = false;
            OnLocalizeEvent?.Invoke();
        }

        static string ApplyParameters(string text, GameObject root)
        {
            int start = 0;
            while ((start = text.IndexOf("{[", start, StringComparison.Ordinal)) >= 0)
            {
                int end = text.IndexOf("]}", start + 2, StringComparison.Ordinal);
                if (end < 0) break;
                string value = ParameterValue(text.Substring(start + 2, end - start - 2), root);
                if (value == null)
                {
                    start = end + 2;
                    continue;
                }
                text = text.Substring(0, start) + value + text.Substring(end + 2);
                start += value.Length;
            }
            return text;
        }

        static string ParameterValue(string param, GameObject root)
        {
            var managers = new List<ILocalizationParamsManager>();
            if (root != null) managers.AddRange(root.GetComponents<ILocalizationParamsManager>());
            managers.AddRange(ParamManagers);
            foreach (ILocalizationParamsManager manager in managers)
            {
                if (manager == null || (manager is UnityEngine.Object o && o == null)) continue;
                string value = manager.GetParameterValue(param);
                if (value != null) return value;
            }
            return null;
        }
    }
}
