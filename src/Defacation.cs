/*
 * Spawns a poop or urine prefab under the animal, at its x and z but at the shared ground height,
 * with no rotation.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class Defacation : MonoBehaviour
{
    [SerializeField]
    private GameObject _poop;
    
    [SerializeField]
    private GameObject _piss;

    /// <summary>
    /// The spawned object gets no parent, so it stays where it was dropped when the animal moves
    /// on.
    /// </summary>
    private void DoPoop()
    {
        Vector3 spawnPosition = new Vector3(transform.position.x, Constants.GroundLevel.y, transform.position.z);
        Instantiate(_poop, spawnPosition, Quaternion.identity);
    }
    
    private void DoPiss()
    {
        Vector3 spawnPosition = new Vector3(transform.position.x, Constants.GroundLevel.y, transform.position.z);
        Instantiate(_piss, spawnPosition, Quaternion.identity);
    }
}
