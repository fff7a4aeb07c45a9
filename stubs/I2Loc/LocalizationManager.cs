// Stand-in for I2.Loc.LocalizationManager (I2 Localization): languages and terms come from the
// "I2Languages" language source in Resources; a term without a translation has none.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        public static event OnLocalizeCallback OnLocalizeEvent;

        private static readonly Regex _paramPattern = new Regex(@"\{\[(.*?)\]\}");

        // Application.systemLanguage names and their language codes, for the device language.
        private static readonly Dictionary<string, string> _systemLanguageCodes = new Dictionary<string, string>
        {
            { "Arabic", "ar" }, { "Chinese", "zh-CN" }, { "ChineseSimplified", "zh-CN" }, { "ChineseTraditional", "zh-TW" },
            { "Czech", "cs" }, { "Dutch", "nl" }, { "English", "en" }, { "French", "fr" }, { "German", "de" },
            { "Hebrew", "he" }, { "Italian", "it" }, { "Japanese", "ja" }, { "Korean", "ko" }, { "Polish", "pl" },
            { "Portuguese", "pt-BR" }, { "Russian", "ru" }, { "Spanish", "es" }, { "Turkish", "tr" }, { "Ukrainian", "uk" }
        };

        private static List<LanguageSourceData> _sources;
        private static string _currentLanguage;

        /// <summary>The loaded language sources; the first holds the game's "I2Languages" asset.</summary>
        private static List<LanguageSourceData> Sources
        {
            get
            {
                if (_sources != null)
                {
                    return _sources;
                }

                // Not kept while the asset is missing, so a later call (after the resources root is set) finds it.
                var sources = new List<LanguageSourceData>();
                var asset = Resources.Load<LanguageSourceAsset>("I2Languages");
                if (asset != null && asset.mSource != null)
                {
                    sources.Add(asset.mSource);
                    _sources = sources;
                }

                return sources;
            }
        }

        public static string CurrentLanguage
        {
            get
            {
                if (string.IsNullOrEmpty(_currentLanguage))
                {
                    // The starting language here comes from the device alone, whereas I2
                    // Localization first reads a choice it saved earlier.
                    _currentLanguage = GetCurrentDeviceLanguage();
                }

                return _currentLanguage;
            }
            set
            {
                string supported = GetSupportedLanguage(value);
                if (string.IsNullOrEmpty(supported) || supported == _currentLanguage)
                {
                    return;
                }

                // The new language is only kept in memory here, whereas I2 Localization also saves
                // it so that it is remembered in the next run.
                _currentLanguage = supported;
                LocalizeAll();
            }
        }

        public static List<string> GetAllLanguages()
        {
            var languages = new List<string>();
            foreach (var source in Sources)
            {
                foreach (var language in source.mLanguages)
                {
                    if (language != null && !string.IsNullOrEmpty(language.Name) && !languages.Contains(language.Name))
                    {
                        languages.Add(language.Name);
                    }
                }
            }

            return languages;
        }

        public static bool HasLanguage(string Language)
        {
            return FindLanguage(x => x.Name == Language) != null;
        }

        public static string GetLanguageCode(string Language)
        {
            return FindLanguage(x => x.Name == Language)?.Code ?? string.Empty;
        }

        /// <summary>The language with this code, else one of the same base language ("pt" finds "pt-BR"), else null.</summary>
        public static string GetLanguageFromCode(string Code)
        {
            if (string.IsNullOrEmpty(Code))
            {
                return null;
            }

            var exact = FindLanguage(x => string.Equals(x.Code, Code, StringComparison.OrdinalIgnoreCase));
            if (exact != null)
            {
                return exact.Name;
            }

            string baseCode = BaseCode(Code);
            return FindLanguage(x => string.Equals(BaseCode(x.Code), baseCode, StringComparison.OrdinalIgnoreCase))?.Name;
        }

        /// <summary>
        /// The offered language that matches Application.systemLanguage; when none does, English,
        /// else the first language of the source.
        /// </summary>
        public static string GetCurrentDeviceLanguage()
        {
            string device = Application.systemLanguage.ToString();
            string language = null;
            if (_systemLanguageCodes.TryGetValue(device, out string code))
            {
                language = GetLanguageFromCode(code);
            }

            language ??= FindLanguage(x => x.Name.StartsWith(device, StringComparison.OrdinalIgnoreCase))?.Name;
            language ??= GetLanguageFromCode("en");
            if (language == null)
            {
                var all = GetAllLanguages();
                language = all.Count > 0 ? all[0] : string.Empty;
            }

            return language;
        }

        public static string GetTranslation(string Term, bool fixForRTL = true, int maxLineLengthAtRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            TryGetTranslation(Term, out string translation, fixForRTL, maxLineLengthAtRTL, ignoreRTLnumbers, applyParameters,
                localParametersRoot, overrideLanguage, allowLocalizedParameters);
            return translation;
        }

        public static string GetTermTranslation(string Term, bool fixForRTL = true, int maxLineLengthAtRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            return GetTranslation(Term, fixForRTL, maxLineLengthAtRTL, ignoreRTLnumbers, applyParameters, localParametersRoot,
                overrideLanguage, allowLocalizedParameters);
        }

        /// <summary>
        /// False with a null translation when the term is unknown or has no text in the language.
        /// Right-to-left text is returned in logical order; fixing it for display is the renderer's job.
        /// </summary>
        public static bool TryGetTranslation(string Term, out string Translation, bool fixForRTL = true, int maxLineLengthAtRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null,
            string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            Translation = null;
            if (string.IsNullOrEmpty(Term))
            {
                return false;
            }

            string language = overrideLanguage ?? CurrentLanguage;
            foreach (var source in Sources)
            {
                int index = source.GetLanguageIndex(language);
                var term = source.GetTermData(Term);
                if (index < 0 || term == null || term.Languages == null || index >= term.Languages.Length
                    || string.IsNullOrEmpty(term.Languages[index]))
                {
                    continue;
                }

                Translation = term.Languages[index];
                if (applyParameters)
                {
                    ApplyLocalizationParams(ref Translation, localParametersRoot, allowLocalizedParameters);
                }

                return true;
            }

            return false;
        }

        /// <summary>Replaces every {[NAME]} whose NAME is a key of the dictionary with its value.</summary>
        public static void ApplyLocalizationParams(ref string translation, Dictionary<string, object> parameters, bool allowLocalizedParameters = true)
        {
            if (translation == null || parameters == null)
            {
                return;
            }

            translation = ReplaceParams(translation, name => parameters.TryGetValue(name, out object value) ? value : null,
                allowLocalizedParameters);
        }

        /// <summary>Replaces every {[NAME]} with the values of the LocalizationParamsManagers on the root object.</summary>
        public static void ApplyLocalizationParams(ref string translation, GameObject root, bool allowLocalizedParameters = true)
        {
            if (translation == null || root == null)
            {
                return;
            }

            var managers = root.GetComponents<LocalizationParamsManager>();
            translation = ReplaceParams(translation, name =>
            {
                foreach (var manager in managers)
                {
                    string value = manager.GetParameterValue(name);
                    if (value != null)
                    {
                        return value;
                    }
                }

                return null;
            }, allowLocalizedParameters);
        }

        /// <summary>Re-localizes every enabled Localize component, then raises OnLocalizeEvent.</summary>
        private static void LocalizeAll(bool Force = false)
        {
            foreach (var localize in UnityEngine.Object.FindObjectsOfType<Localize>())
            {
                localize.OnLocalize(Force);
            }

            OnLocalizeEvent?.Invoke();
        }

        private static string ReplaceParams(string text, Func<string, object> lookup, bool allowLocalizedParameters)
        {
            return _paramPattern.Replace(text, match =>
            {
                object value = lookup(match.Groups[1].Value);
                if (value == null)
                {
                    return match.Value;
                }

                string valueText = value.ToString();
                if (allowLocalizedParameters && TryGetTranslation(valueText, out string translated))
                {
                    return translated;
                }

                return valueText;
            });
        }

        private static string GetSupportedLanguage(string language)
        {
            if (string.IsNullOrEmpty(language))
            {
                return null;
            }

            return HasLanguage(language) ? language : GetLanguageFromCode(language);
        }

        private static LanguageData FindLanguage(Predicate<LanguageData> match)
        {
            foreach (var source in Sources)
            {
                foreach (var language in source.mLanguages)
                {
                    if (language != null && !string.IsNullOrEmpty(language.Name) && match(language))
                    {
                        return language;
                    }
                }
            }

            return null;
        }

        private static string BaseCode(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return string.Empty;
            }

            int dash = code.IndexOf('-');
            return dash < 0 ? code : code.Substring(0, dash);
        }
    }
}
