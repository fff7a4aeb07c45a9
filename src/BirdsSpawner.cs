/*
 * Spawns a bird prefab every 10 seconds with the spawner's rotation, offset sideways along its
 * right axis by up to about 74.5 units.
 */
using System;
using UnityEngine;

public class BirdsSpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject _birdPrefab;

    private void Start()
    {
        InvokeRepeating("BirdSpawner", 0, 10);
    }

    private void BirdSpawner()
    {
        Instantiate(_birdPrefab, transform.position + transform.right * (UnityEngine.Random.value - 0.5f) * UnityEngine.Random.Range(1, 150), transform.rotation);
    }
}
