/*
 * Picks random name and surname ids for a man or a woman. Unity's integer Random.Range excludes
 * its maximum, so the ids run from 1 to one less than the matching TranslationKeys count; with a
 * count of 5 they are 1 to 4.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetHumanName
{
    static List<string> _names = new List<string>();

    public static int GetRandomNameID(bool Men)
    {
        if (Men)
        {
            return Random.Range(1, TranslationKeys.AmountOfMenNames);
        }
        else
        {
            return Random.Range(1, TranslationKeys.AmountOfWomenNames);
        }
    }
    
    public static int GetRandomSurnameID(bool Men)
    {
        if (Men)
        {
            return Random.Range(1, TranslationKeys.AmountOfMenSurnames);
        }
        else
        {
            return Random.Range(1, TranslationKeys.AmountOfWomenSurnames);
        }
    }
}
