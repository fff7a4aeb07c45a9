/*
 * Spawns a random vehicle prefab through the injected container at this object's position after
 * random delays, moves it toward its first child and destroys it afterwards; with the stop flag
 * set, a spawn is skipped while the adoption manager reports a take-in or adoption, but the next
 * one is still scheduled.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class Traffic : MonoBehaviour
{
    [Inject]
    private AdoptionManager _takeInControll;
    [Inject]
    private DiContainer     _container;

    [SerializeField]
    private bool        _stopIfAdoption;
    [SerializeField]
    private GameObject[]    _vehicles;
    [SerializeField]
    private float           _minSpawnTime = 1;
    [SerializeField]
    private float           _maxSpawnTime = 10;   
    [SerializeField]
    private float           _vehicleSpeed = 10;

    private Transform _destinationPoint;

    private void Start()
    {
        _destinationPoint   = transform.GetChild(0);
        Invoke(nameof(SpawnVehicle), Random.Range(_minSpawnTime, _maxSpawnTime));
    }

    private void SpawnVehicle()
    {
        if(_stopIfAdoption == false || (_stopIfAdoption == true 
          && _takeInControll.DuringTakeIn() == false 
          && _takeInControll.DuringAdoption() == false))
        {
            var vehicle = _container.InstantiatePrefab(_vehicles[Random.Range(0, _vehicles.Length)], transform.position, transform.rotation, null).transform;

            vehicle.LookAt(_destinationPoint);
            // The speed field is the tween duration in seconds, so a larger value moves the
            // vehicle more slowly; destruction waits one second past it.
            vehicle.DOMove(_destinationPoint.position, _vehicleSpeed);
            Destroy(vehicle.gameObject, _vehicleSpeed + 1);
        }

        if(IsInvoking(nameof(SpawnVehicle)) == false)
            Invoke(nameof(SpawnVehicle), Random.Range(_minSpawnTime, _maxSpawnTime));   
    }
}
