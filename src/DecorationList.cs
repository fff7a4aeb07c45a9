/*
 * Serializable data that groups decoration collections by animal type and holds background and
 * table material lists. It returns those collections of a type whose DLC the injected DLC manager
 * reports as available.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

[System.Serializable]
internal class DecorationList
{
    public DecorationType ListType;
    public List<DecorationElement> DecorationCollection = new List<DecorationElement>();
}

[System.Serializable]
internal class DecorationCollectionSet
{
    public AnimalType DecorationAnimalType;
    public List<AnimalDecorationCollection> DecorationCollections = new List<AnimalDecorationCollection>();
}

[System.Serializable]
public class DecorationDatabase
{
    [SerializeField]
    private List<DecorationCollectionSet> _decorations = new List<DecorationCollectionSet>();
    [Inject]
    private readonly DLCManager _dlcManager;

    public List<AnimalDecorationCollection> GetDecorationsByAnimalTypeAndAvailableDLC(AnimalType animalType)
    {
        // Only the first set whose animal type matches is used, so later duplicates are ignored;
        // when nothing matches, a new empty list is returned.
        DecorationCollectionSet[] decorations = _decorations.Where(x => x.DecorationAnimalType == animalType).ToArray();

        if (decorations == null || decorations.Length == 0)
        {
            return new List<AnimalDecorationCollection>();
        }

        // Each collection is kept only if its CollectionDLC is available, and the result is a new
        // list.
        return decorations[0].DecorationCollections.ToList().Where(y => _dlcManager.IsDLCAvailable(y.CollectionDLC))
            .ToList();
    }
    public List<Material> Background = new List<Material>();
    public List<Material> Table = new List<Material>();
}
