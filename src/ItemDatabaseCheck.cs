/*
 * At start, asks the item database for the prefab of every ItemID enum value, so each lookup runs
 * once when the scene starts.
 */
using UnityEngine;
using Zenject;

public class ItemDatabaseCheck : MonoBehaviour
{
    [Inject] private readonly ItemsFiles _itemsDatabase;

    private void Start()
    {
        var itemIDVals = System.Enum.GetValues(typeof(ItemID));
        foreach (int itemID in itemIDVals)
        {
            _itemsDatabase.GetPrefab((ItemID)itemID);
        }   
    }
}
