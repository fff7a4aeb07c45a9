/*
 * On Awake, spawns the distributor prefab at a set point under a set parent when the loaded save's
 * Version is below 9. It uses Zenject's container so the new object receives its injections.
 */
using UnityEngine;
using Zenject;

public class CheckDistributorVersion : MonoBehaviour
{
    [Inject] private readonly SaveLoadGameManager _saveLoad;
    [Inject] private readonly DiContainer _diContainer;

    [SerializeField] private GameObject _distributor;
    [SerializeField] private Transform _distributorTransform;
    [SerializeField] private Transform _parentObject;
    

    private void Awake()
    {
        if (_saveLoad.SaveData.Version < 9)
        {
           SpawnDistributor(); 
        }
    }

    private void SpawnDistributor()
    {
        // A missing spawn point or parent skips spawning without any message.
        if (_distributorTransform == null)
        {
            return;
        }

        if (_parentObject == null)
        {
            return;
        }
        
        _diContainer.InstantiatePrefab(_distributor, _distributorTransform.position, _distributorTransform.rotation, _parentObject);
    }
}
