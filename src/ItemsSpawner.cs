/*
 * Builds a grid of shop item prefabs as children of this object, using the item database from the
 * game settings. The button entry checks the settings first. Then the full item list is gathered
 * one type at a time, old children are cleared, and one prefab is placed per item. Each row fills
 * along X before the next row starts along Z.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemsSpawner : MonoBehaviour
{
  [SerializeField]
  private GameSettingInstaller _gameSetting;
  [SerializeField]
  private int _objectsInRow = 20;
  [SerializeField]
  private Vector2 _offset = new Vector2(3, 3);

  private void SpawnAllShopItemsButton()
  {
    if (_gameSetting == null)
    {
      Debug.LogError($"Missing {typeof(GameSettingInstaller)}", this);
      return;
    }

    ItemsFiles itemsFiles = _gameSetting.ItemsFiles;
    SpawnAllShopItems(itemsFiles);
  }

  private void SpawnAllShopItems(ItemsFiles itemsFiles)
  {
    if (itemsFiles == null)
    {
      Debug.LogError($"{typeof(ItemsFiles)} is null", this);
      return;
    }

    // Items appear in the type order fixed by GetAllShopItems, so grid positions follow that
    // order.
    List<Item> allShopItems = GetAllShopItems(itemsFiles);
    SpawnItemsFromList(itemsFiles, allShopItems);
  }

  private void SpawnItemsFromList(ItemsFiles itemsFiles, List<Item> list)
  {
    if (list == null)
    {
      Debug.LogError($"List od objects you want to spawn is null", this);
      return;
    }

    // Clearing first makes repeated runs replace the grid instead of stacking copies on top of it.
    DestroyChildrens();

    // Rounds up so a partial last row is included: with 45 items and 20 per row, 3 rows are laid
    // out and the last row holds the remaining 5 items.
    int rows = (list.Count + _objectsInRow - 1) / _objectsInRow;
    for (int r = 0; r < rows; r++)
    {
      for (int c = 0; c < _objectsInRow && r * _objectsInRow + c < list.Count; c++)
      {
        // The index r * _objectsInRow + c walks the list in order. With 20 per row and offset (3,
        // 3), item 23 lands at r 1, c 3, so at local (9, 0, 3). The prefab is looked up by the
        // item's Id.
        GameObject obj = Instantiate(itemsFiles.GetPrefab(list[r * _objectsInRow + c].Id), transform.position + new Vector3(c * _offset.x, 0, r * _offset.y), Quaternion.identity, transform);
      }
    }
  }

  private List<Item> GetAllShopItems(ItemsFiles itemsFiles)
  {
    List<Item> listOfItems = new List<Item>();

    listOfItems.AddRange(itemsFiles.GetListOfAllItemsOfType(ItemType.Food));
    listOfItems.AddRange(itemsFiles.GetListOfAllItemsOfType(ItemType.Accessorie));
    listOfItems.AddRange(itemsFiles.GetListOfAllItemsOfType(ItemType.Toy));
    listOfItems.AddRange(itemsFiles.GetListOfAllItemsOfType(ItemType.Medical));
    listOfItems.AddRange(itemsFiles.GetListOfAllItemsOfType(ItemType.Higiene));
    listOfItems.AddRange(itemsFiles.GetListOfAllItemsOfType(ItemType.CleaningTool));
    listOfItems.AddRange(itemsFiles.GetListOfAllItemsOfType(ItemType.Decoration));
    listOfItems.AddRange(itemsFiles.GetListOfAllItemsOfType(ItemType.Other));

    return listOfItems;
  }

  private void DestroyChildrens()
  {
    // Iterates from the last child down because each DestroyImmediate removes a child at once and
    // shifts the later indices.
    for (int i = transform.childCount - 1; i >= 0; i--)
    {
      DestroyImmediate(transform.GetChild(i).gameObject);
    }
  }
}
