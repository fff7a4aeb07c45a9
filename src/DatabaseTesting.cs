/*
 * Checks the item database: it initializes the item files, requests a prefab for every ItemID enum
 * value, and logs an error for each ID repeated in the ID list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DatabaseTesting : MonoBehaviour
{
   [SerializeField] private GameSettingInstaller _gameSetting;

   private void CheckItemsId()
   {
      _gameSetting.ItemsFiles.Initialize();

      //find missing id
      foreach (var item in System.Enum.GetValues(typeof(ItemID)))
      {
         _gameSetting.ItemsFiles.GetPrefab((ItemID)item);
      }
      //found duplicates
      var duplicates = FindDuplicatesInList(_gameSetting.ItemsFiles.ItemsIDs);
      foreach (var dupl in duplicates)
      {
         Debug.LogError($"Duplicate was found in database: {dupl}");
      }
   }

   /// <summary>
   /// Returns every occurrence of a repeated ID, not one entry per ID. [A, B, A] yields [A, A], so
   /// A is logged twice.
   /// </summary>
   private List<ItemID> FindDuplicatesInList(List<ItemID> list)
   {
      var duplicates = list
    .GroupBy(a => a)
    .Where(g => g.Count() > 1)
    .SelectMany(a => a)
    .ToList();
      return duplicates;
   }
}
