/*
 * Fills a three-dimensional grid with copies of one prefab at start, spaced _spacing apart on each
 * axis from this object's position. The defaults give 10 by 10 by 10, so 1000 copies, none of them
 * parented to this object.
 */
using UnityEngine;

public class SpawnObjects : MonoBehaviour
{
  [SerializeField]
  private GameObject _objectToSpawn;
  [SerializeField]
  private float _spacing = 1.2f;

  [SerializeField]
  private int _x = 10, _y = 10, _z = 10;


  private void Start()
  {
    Spawn(_objectToSpawn);
  }

  public void Spawn(GameObject objectToSpawn)
  {
    for(int countX = 0; countX < _x; countX++)
    {
      for (int countY = 0; countY < _y; countY++)
      {
        for(int countZ = 0; countZ < _z; countZ++)
        {
          Instantiate(objectToSpawn, transform.position + new Vector3(countX * _spacing, countY * _spacing, countZ * _spacing), Quaternion.identity);
        }
      }
    }
  }
}
