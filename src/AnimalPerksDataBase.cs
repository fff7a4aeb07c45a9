using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Class that contains and manages all animal perks.
/// </summary>
public class AnimalPerksDataBase
{
    private AnimalPerk[] _perks;
    private AnimalPerk[] _traits;

    /// <summary>
    /// Gets animal perk with selected ID.
    /// </summary>
    /// <param name="id">Perk ID number to look for.</param>
    /// <returns></returns>
    public AnimalPerk GetPerk(string id)
    {
        if (_perks == null || _perks.Length == 0)
        {
            LoadPerks();
        }


        // Still empty after loading, so the loop finds nothing and the method returns null.
        if (_perks.Length == 0)
            Debug.LogError("Cannot load perks.");

        for (int i = 0; i < _perks.Length; i++)
        {
            if (_perks[i].ID == id)
            {
                return _perks[i];
            }
        }

        Debug.LogError("Cannot find perk of ID: " + id);
        return null;
    }

    public AnimalPerk GetPerkByName(string name)
    {
        if (_perks == null || _perks.Length == 0)
        {
            LoadPerks();
        }


        if (_perks.Length == 0)
            Debug.LogError("Cannot load perks.");

        for (int i = 0; i < _perks.Length; i++)
        {
            if (_perks[i].Name == name)
            {
                return _perks[i];
            }
        }

        Debug.LogError("Cannot find perk of Name: " + name);
        return null;
    }

    /// <summary>
    /// Get every positive trait from trait list.
    /// </summary>
    /// <returns>All availible trait with positive effect.</returns>
    public List<AnimalPerk> GetAllPositiveTraits()
    {
        LoadPerks();
        return _traits.Where(t => !t.ExcludeFromPositive && t.ExcludeFromNegative).ToList();
    }

    /// <summary>
    /// Get every negative trait from trait list.
    /// </summary>
    /// <returns>All availible trait with negative effect.</returns>
    public List<AnimalPerk> GetAllNegativeTraits()
    {
        LoadPerks();
        return _traits.Where(t => !t.ExcludeFromNegative && t.ExcludeFromPositive).ToList();
    }

    /// <summary>
    /// Get neutral trait from trait list.
    /// </summary>
    /// <returns>All availible trait with neutral effect.</returns>
    public List<AnimalPerk> GetAllNeutralTraits()
    {
        LoadPerks();
        return _traits.Where(t => !t.ExcludeFromNegative && !t.ExcludeFromPositive).ToList();
    }

    /// <summary>
    /// Get one trait from list of traits.
    /// </summary>
    /// <param name="animalType">Animal Type in which trait is searched.</param>
    /// <returns>Trait as an AnimalPerk object.</returns>
    public AnimalPerk GetRandomTrait(AnimalType animalType)
    {
        if (_perks == null || _perks.Length == 0)
        {
            LoadPerks();
        }

        // A trait with an empty compatible-type list fits every animal type; if none fit, Range(0,
        // 0) gives 0 and the index is out of range.
        List<AnimalPerk> compatibleTraits = _traits.Where(t => t.CompatibleAnimalType.Count == 0 || t.CompatibleAnimalType.Contains(animalType)).ToList();
        return compatibleTraits[UnityEngine.Random.Range(0, compatibleTraits.Count)];
    }

    /// <summary>
    /// Gaets random traits acording to passed amount.
    /// </summary>
    /// <param name="amount">Amount of trais to pass in a collection.</param>
    /// <returns>Collection of traits on the list of length amount without any repetitive values.</returns>
    public AnimalPerk[] GetRandomTraits(int amount, AnimalType animalType)
    {
        if (_perks == null || _perks.Length == 0)
        {
            LoadPerks();
        }

        if (amount > _traits.Length)
        {
            Debug.LogError(string.Format("The number of unique traits you requested is larger than amount of available traits. Requested {0}, returning {1} traits.", amount, _traits.Length));
            amount = _traits.Length;
        }

        // When every trait is requested, the whole array is returned without checking animal type
        // or exclusions.
        if (amount == _traits.Length)
        {
            return _traits;
        }

        List<AnimalPerk> traitsToReturn = new List<AnimalPerk>();

        AnimalPerk randomTrait;
        int q = 0;
        // Stops after 50 rejected draws, so fewer than amount traits can come back; duplicates and
        // excluded traits count toward that limit.
        do
        {
            randomTrait = GetRandomTrait(animalType);
            if (!traitsToReturn.Contains(randomTrait) && IsNotExcluded(traitsToReturn, randomTrait))
            {
                traitsToReturn.Add(randomTrait);
            }
            else
            {
                q++;
            }

        } while (traitsToReturn.Count < amount && q < 50);

        return traitsToReturn.ToArray();
    }

    private bool IsNotExcluded(List<AnimalPerk> traits, AnimalPerk randomTrait)
    {
        if (traits == null)
        {
            return true;
        }
        if (randomTrait == null)
        {
            Debug.LogError("Skipping trait, because trait we randomly chosed is null");
            return false;
        }

        if (randomTrait.CantBeAddedIfPresent == null)
        {
            return true;
        }

        
        // Exclusion works one way only: a new trait is refused if an existing trait is on its
        // list, not the other way round.
        for (int i = 0; i < randomTrait.CantBeAddedIfPresent.Count; i++)
        {
            for (int j = 0; j < traits.Count; j++)
            {
                if (randomTrait.CantBeAddedIfPresent[i] == null)
                {
                    Debug.LogError("Couldn't check compatibility of trait: " + randomTrait.Name + ", because has null in CantBeAddedIfPresent list");
                    continue;
                }
                if (traits[j] == null)
                {
                    Debug.LogError("Couldn't check compatibility of trait: " + randomTrait.Name + ", Animal traits contains null element");
                    continue;
                }
                if (randomTrait.CantBeAddedIfPresent[i].ID == traits[j].ID)
                {
                    Debug.Log("Skipping trait '" + randomTrait.Name + "' because it trait '" + traits[j].Name + "' is in it's CantBeAddedIfPresent list.");
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Loads Perks from Resources.
    /// </summary>
    private void LoadPerks()
    {
        _perks = Resources.LoadAll<AnimalPerk>("Perks");
        _traits = _perks.Where(p => p.Type == PerkType.Trait).ToArray();
    }
}
