/*
 * Fills the serialized _missingTranslations list with every term of the "I2Languages" language
 * source that reports a missing translation. Terms whose last character is "/" are left out.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MissingTranslationFinder", menuName = "Installers/MissingTranslationFinder")]
public class MissingTranslationFinder : ScriptableObject
{
    private LanguageSourceAsset _lang;
    [SerializeField] private List<string> _missingTranslations = new List<string>();

    public void FindMissingTranslations()
    {
        // The list is cleared first, so running the search again doesn't add duplicates.
        _missingTranslations.Clear();
        _lang = Resources.Load<LanguageSourceAsset>("I2Languages");
        foreach (var term in _lang.mSource.mTerms)
        {
            if (term.IsMissingTranslation())
            {
                if (term.Term.Substring(term.Term.Length - 1) != "/")
                {
                    _missingTranslations.Add(term.Term);
                }
            }
        }
    }
}
