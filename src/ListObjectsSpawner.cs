/*
 * Lays out a list of prefabs in rows as children of this object after deleting the old children.
 * The duplicate path fills a list with one prefab repeated and reuses the same layout.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListObjectsSpawner : MonoBehaviour
{
  [Header("Spawner")]
  [SerializeField]
  private List<GameObject> _objects;

  [SerializeField]
  private Vector2 _offset = Vector2.one;
  [SerializeField]
  private int _objectsInRow = 10;


  [Header("Duplicate")]
  [SerializeField]
  private GameObject _object;
  [SerializeField]
  private int _timesToDuplicate;

  public void ButtonSpawn()
  {
    Spawn(_objects);
  }

  public void Spawn(List<GameObject> objects)
  {
    DestroyChildrens();

    int rows = objects.Count / _objectsInRow;
    // The bound is inclusive so a partial last row is placed: 25 items at 10 per row give rows 2,
    // so r runs 0 to 2 and the last row holds 5. The inner index check ends any row that runs past
    // the list.
    for (int r = 0; r <= rows; r++)
    {
      for (int c = 0; c < _objectsInRow && (r * _objectsInRow + c) < objects.Count; c++)
      {
        GameObject obj = Instantiate(objects[r * _objectsInRow + c], transform.position + new Vector3(c * _offset.x, 0, r * _offset.y), Quaternion.identity, transform);
      }
    }
  }

  private void ButtonDuplicate()
  {
    DuplicateObject(_object, _timesToDuplicate);
  }

  public void DuplicateObject(GameObject obj, int timesToSpawn)
  {
    List<GameObject> _list = new List<GameObject>();

    // With a count of 0 or less the list stays empty, and Spawn only clears the children.
    for (int i = 0; i < timesToSpawn; i++)
    {
      _list.Add(obj);
    }

    Spawn(_list);
  }

  private void DestroyChildrens()
  {
    for (int i = transform.childCount - 1; i >= 0; i--)
    {
      DestroyImmediate(transform.GetChild(i).gameObject);
    }
  }
}
