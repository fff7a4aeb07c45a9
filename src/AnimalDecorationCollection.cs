/*
 * Asset holding per-slot decoration lists for one DLC and one animal variant.
 * GetDecorationElements returns an empty list when the collection names a specific
 * AnimalDecorationType other than the one asked for, while Default collections serve every
 * variant. Before returning, it stamps every element in every list with CollectionDLC, so later
 * DLC filtering reads this collection's DLC.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AnimalDecorationCollection", menuName = "Animal Decorations/Animal Decoration Collection")]
public class AnimalDecorationCollection : ScriptableObject
{
    [SerializeField] private List<DecorationList> _decorations = new List<DecorationList>();
    public AnimalDecorationType AnimalType;

    public DLCName CollectionDLC;
    public AnimalType DecorationAnimalType;

    public List<DecorationElement> GetListFromDecorationType(DecorationType decorationType)
    {
        // Returns a new empty list when no list has that slot; otherwise it returns the first
        // matching stored list itself, not a copy.
        if (_decorations.FindIndex(x => x.ListType == decorationType) < 0)
        {
            return new List<DecorationElement>();
        }
        return _decorations.Find(x => x.ListType == decorationType).DecorationCollection;
    }

    public List<DecorationElement> GetDecorationElements(DecorationType decorationType, AnimalDecorationType animalType)
    {
        if (AnimalType != AnimalDecorationType.Default && AnimalType != animalType)
        {
            return new List<DecorationElement>();
        }
        foreach (var decoration in _decorations)
        {
            foreach (var element in decoration.DecorationCollection)
            {
                element.DecorationDLC = CollectionDLC;
            }
        }
        return GetListFromDecorationType(decorationType);
    }
}
