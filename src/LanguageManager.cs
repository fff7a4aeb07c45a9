/*
 * Keeps a translation table loaded once from a Resources text file at construction time and
 * answers key lookups for the current language. Language changes are announced through
 * LanguageChangedEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class LanguageManager
{
    public Languages currentLanguage = Languages.ENGLISH;
    [Inject] private readonly SignalBus _signalBus;

    List<List<string>> TextData = new();

    private LanguageManager()
    {
        loadCSV();
    }

    void loadCSV()
    {
        var text = Resources.Load<TextAsset>("Translations/Translations").text;
        // Each line split on ';' becomes one row. The first cell is the key, and the Languages
        // value is used as the column index.
        string[] lines = text.Split('\n');

        for (int i = 0; i < lines.Length; i++)
        {
            var cells = lines[i].Split(';');
            TextData.Add(new List<string>());

            for (int j = 0; j < cells.Length; j++)
            {
                TextData[i].Add(cells[j]);
            }
        }
    }

    public string GetString(string key)
    {
        //find the row with the key
        for (int i = 0; i < TextData.Count; i++)
        {
            if (TextData[i][0] == key)
            {
                // The first row with a matching key wins. For example, a language value of 2 reads
                // the third cell, and a literal backslash-n in the file becomes a real line break.
                // An unknown key returns an empty string.
                return TextData[i][(int)currentLanguage].Replace("\\n", "\n"); ;
            }
        }
        return "";
    }

    public void ChangeLanguage(Languages language)
    {
        currentLanguage = language;
        _signalBus.Fire(new LanguageChangedEvent { Language = language });
    }
}
