/*
 * Maps each craving value to its icon sprite through a serialized list filled in the inspector,
 * and looks icons up by scanning that list in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimalCravingsDatabase
{
    [SerializeField] private List<AnimalCravingInfo> _cravings;

    /// <summary>
    /// Returns the icon of the first entry whose craving matches, so later duplicates are never
    /// reached; returns null when no entry matches.
    /// </summary>
    public Sprite GetAnimalsCravingIcon(AnimalCraving craving)
    {
        foreach (var item in _cravings)
        {
            if (item.CravingName == craving)
            {
                return item.Icon;
            }
        }

        return null;
    }
    
    [Serializable]
    private class AnimalCravingInfo
    {
        public AnimalCraving CravingName;
        public Sprite Icon;
    }
}
