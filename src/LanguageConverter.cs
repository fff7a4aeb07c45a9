/*
 * Turns a Unity SystemLanguage into one of a fixed set of language name strings, falling back to
 * the English entry; Test logs the result for every enum value.
 */
using DG.Tweening;
using UnityEngine;

public class LanguageConverter
{
    public string GetDeviceLanguage(SystemLanguage language)
    {
        switch (language) 
        {
            // Chinese and ChineseSimplified return the same name.
            case SystemLanguage.Chinese: return "Chinese (Simplified)";
            case SystemLanguage.English: return "English (EN)";
            case SystemLanguage.French: return "French (FR)";
            case SystemLanguage.German: return "German (DE)";
            case SystemLanguage.Italian: return "Italian (IT)";
            case SystemLanguage.Japanese: return "Japanese (JP)";
            case SystemLanguage.Korean: return "Korean (KO)";
            case SystemLanguage.Polish: return "Polish";
            case SystemLanguage.Portuguese: return "Portuguese Brazilia (BRPT)";
            case SystemLanguage.Russian: return "Russian (RU)";
            case SystemLanguage.Spanish: return "Spanish (ES)";
            case SystemLanguage.Turkish: return "Turkish (TR)";
            case SystemLanguage.ChineseSimplified: return "Chinese (Simplified)";
            case SystemLanguage.ChineseTraditional: return "Chinese Traditional (zh-TW)";
            // Unknown and every language without a case, such as Dutch, get the English entry.
            case SystemLanguage.Unknown: return "English (EN)";
            default: return "English (EN)";
                
        }
    }

    public void Test()
    {
        foreach(SystemLanguage s in System.Enum.GetValues(typeof(SystemLanguage)))
        {
            Debug.Log(GetDeviceLanguage(s));
        }
    }
}
