/*
 * Lays out one instance of every Placeable prefab from the settings' item files as a grid under
 * this object, first destroying any existing children. The button entry checks the settings,
 * SpawnAllBulidings checks the item files, and GetAllBulidings keeps only prefabs that carry a
 * Placeable component. Rows are then placed along Z, and within a row each instance is shifted
 * along X by the collider widths of the instances before it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulidingSpawner : MonoBehaviour
{
   [SerializeField] private GameSettingInstaller _gameSetting;
   [SerializeField] private int _objectsInRow = 20;
   [SerializeField] private Vector2 _offset = new Vector2(3, 3);

    private void SpawnAllBulidingsButton()
   {
      if (_gameSetting == null)
      {
         Debug.LogError($"Missing {typeof(GameSettingInstaller)}", this);
         return;
      }

      var itemsFiles = _gameSetting.ItemsFiles;
      SpawnAllBulidings(itemsFiles);
   }

   private void SpawnAllBulidings(ItemsFiles itemsFiles)
   {
      if (itemsFiles == null) {
         Debug.LogError($"{typeof(ItemsFiles)} is null", this);
         return;
      }

      SpawnBulidingsFromList(itemsFiles, GetAllBulidings(itemsFiles));
   }

   private void SpawnBulidingsFromList(ItemsFiles itemsFiles, List<Placeable> list)
   {
      if (list == null) {
         Debug.LogError("List od objects you want to spawn is null", this);
         return;
      }

      DestroyChildrens();
      // Integer division keeps only full rows. With 45 items and 20 per row, 2 rows (40 items) are
      // spawned and the last 5 are not placed.
      for (int y = 0; y < list.Count / _objectsInRow; y++)
      {
         Placeable previousPlaceable = null;
         float prevoiusPlaceableSize = 0;
         for (int x = 0; x < _objectsInRow; x++)
         {
            // X adds the running sum of earlier widths in the row. With offset 3 and widths 2 then
            // 4, items land at 0, 5 and 12.
            prevoiusPlaceableSize += GetSizeInX(previousPlaceable);
            previousPlaceable = Instantiate(list[y* _objectsInRow + x], this.transform.position + new Vector3(x*_offset.x + prevoiusPlaceableSize, 0, y*_offset.y), Quaternion.identity, transform);
         }
      }
   }

   private float GetSizeInX(Placeable item)
   {
      if (item == null)
      {
         return 0;
      }

      return item.GetComponent<BoxCollider>().size.x;
   }

    private List<Placeable> GetAllBulidings(ItemsFiles itemsFiles)
   {
      List<Placeable> placeables = new List<Placeable>();
      foreach (var item in itemsFiles.ItemsPrefabs)
      {
         var placeable = item.GetComponent<Placeable>();
         if (placeable != null) {
            placeables.Add(placeable);
         }
      }

      return placeables;
   }

   private void DestroyChildrens()
   {
      // Walks from the last child down, so each immediate removal does not shift the indices still
      // to visit.
      for (int i = transform.childCount - 1; i >= 0; i--)
      {
         DestroyImmediate(transform.GetChild(i).gameObject);
      }
   }
}
