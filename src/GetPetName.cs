/*
 * Picks a random translated pet name for an animal type by building a numbered translation key
 * from that type's prefix and name count.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GetPetName
{
    private static Dictionary<AnimalType, int> MaxTranslations = new Dictionary<AnimalType, int>()
    {
        { AnimalType.Dog, TranslationKeys.AmountOfDogNames },
        { AnimalType.Cat, TranslationKeys.AmountOfCatNames },
        { AnimalType.Horse, TranslationKeys.AmountOfHorseNames }
    };

    private static Dictionary<AnimalType, string> AnimalPrefixes = new Dictionary<AnimalType, string>()
    {
        { AnimalType.Dog, TranslationKeys.DogNamePrefix },
        { AnimalType.Cat, TranslationKeys.CatNamePrefix },
        { AnimalType.Horse, TranslationKeys.HorseNamePrefix }
    };

    public static string GetRandomAnimalNameByType(AnimalType type)
    {
        // The int Random.Range excludes its maximum, hence the +1: with a count of N the suffix
        // runs from 1 through N. A type missing from either dictionary throws
        // KeyNotFoundException.
        int randomIndex = Random.Range(1, MaxTranslations[type] + 1);
        
        return TranslationKeys.Translate(AnimalPrefixes[type] + randomIndex);
    }
}
