/*
 * Spawns one prefab at start as a child through the Zenject container, so the copy receives its
 * injections. It then sets the copy's local position and its rotation from Euler degrees.
 */
using UnityEngine;
using Zenject;

public class SpawnObject : MonoBehaviour
{
  [SerializeField]
  private GameObject _objectToSpawn;
  [SerializeField]
  private Vector3 _localPosition = Vector3.zero;
  [SerializeField]
  private Vector3 _localRotation = Vector3.zero;

  [Inject]
  private readonly DiContainer _container;

  private void Start()
  {
    Spawn();
  }

  private void Spawn()
  {
    GameObject spawnedObject = _container.InstantiatePrefab(_objectToSpawn, Vector3.zero, Quaternion.identity, gameObject.transform);
    spawnedObject.transform.localPosition = _localPosition;
    spawnedObject.transform.localRotation = Quaternion.Euler(_localRotation);
  }
}
