// Stand-in for I2 Localization's language source types (LanguageSourceAsset, LanguageSourceData, LanguageData, TermData): plain serialized data.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class LanguageSourceAsset : ScriptableObject
    {
        public LanguageSourceData mSource = new LanguageSourceData();
    }

    [Serializable]
    public class LanguageSourceData
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public List<TermData> mTerms = new List<TermData>();

        public int GetLanguageIndex(string language)
        {
            // Only an exact name match counts here, whereas I2 Localization by default also
            // accepts a language that differs only in its region.
            return mLanguages.FindIndex(x => x != null && x.Name == language);
        }

        public TermData GetTermData(string term)
        {
            return string.IsNullOrEmpty(term) ? null : mTerms.Find(x => x != null && x.Term == term);
        }
    }

    [Serializable]
    public class LanguageData
    {
        public string Name;
        public string Code;
    }

    [Serializable]
    public class TermData
    {
        public string Term = string.Empty;

        /// <summary>One translation per language, in the order of LanguageSourceData.mLanguages.</summary>
        public string[] Languages = new string[0];

        public bool IsMissingTranslation()
        {
            foreach (string translation in Languages)
            {
                if (string.IsNullOrEmpty(translation))
                {
                    return true;
                }
            }

            return false;
        }
    }

    public class TermsPopupAttribute : PropertyAttribute
    {
    }
}
