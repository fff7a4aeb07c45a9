/*
 * Serializable catalog entry for one item: ID, icons, cost, unlock reputation level, DLC, target
 * shelter, weight and animal filter.
 */
using UnityEngine;

[System.Serializable]
public class Item
{
    public ItemID Id;
    public bool Buyable = true;
    public Sprite Icon;
    public Sprite AdditionalIcon;
    public int Cost;
    public int ReputationLevelUnlock;
    public DLCName AvaliableInDLC;
    public DestinedShelter DestinedShelter;
    public ItemWeight Weight;
    public AnimalTypeFilter QueryFilter;
}
