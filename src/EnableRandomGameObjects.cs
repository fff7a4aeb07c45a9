/*
 * Activates a random subset of a fixed pool of objects and reports which ones, or reactivates a
 * known subset by index. EnableRandomObjects first disables the whole pool and picks a count
 * between _numMin and _numMax inclusive. It then draws distinct indices and prepares any
 * Interactable found on a chosen object. EnableObjects replays an index list returned earlier.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnableRandomGameObjects : MonoBehaviour
{
   [SerializeField] private GameObject[] _objects;
   [SerializeField] private int _numMin = 1;
   [SerializeField] private int _numMax = 2;

   private void Start()
   {
   }

   /// <summary>
   /// Returns (null, null) when the pool is shorter than either bound, leaving current activation
   /// untouched.
   /// </summary>
   public (List<int>, List<Interactable>) EnableRandomObjects(bool buildModeEnabled = false)
   {
      if (_objects.Length < _numMin)
      {
         Debug.LogError("<b>_objects</b> number has to be larger then _numMin. Skipping.", gameObject);
         return (null, null);
      }
      if (_objects.Length < _numMax)
      {
         Debug.LogError("<b>_objects</b> number has to be smaller then _numMax. Skipping.", gameObject);
         return (null, null);
      }

      DisableAll();

      // Integer Random.Range excludes its upper bound, hence the +1: min 1 and max 2 yield 1 or 2.
      int randNum = Random.Range(_numMin, _numMax + 1);
      List<int> IDs = new List<int>();
      List<Interactable> infos = new List<Interactable>();

      for (int i = 0; i < randNum; i++)
      {
         int randIndex = Random.Range(0, _objects.Length);

         // A duplicate index is redrawn without counting, so all chosen indices are distinct.
         if (IDs.Contains(randIndex)) { i--; continue; }

         _objects[randIndex].SetActive(true);
         var info = _objects[randIndex].GetComponent<Interactable>();
         if (info != null)
         {
            info.ForceFasterInitialize();
            info.OnToggleBuildMode(buildModeEnabled);

            infos.Add(info);
         }
         IDs.Add(randIndex);
      }

      return (IDs, infos);
   }

   /// <summary>
   /// IDs index straight into _objects, for example a list returned by EnableRandomObjects.
   /// </summary>
   public void EnableObjects(int[] IDs)
   {
      DisableAll();
      for (int i = 0; i < IDs.Length; i++)
      {
         _objects[IDs[i]].SetActive(true);
      }
   }
   
   public void DisableAll()
   {
      for (int i = 0; i < _objects.Length; i++)
      {
         _objects[i].SetActive(false);
      }
   }
}
