using System.Linq;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Logs every NavMeshObstacle with carving off, with the object as log context so it can be
/// selected.
/// </summary>
public class FindBadNavMeshObstacle : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {

        foreach (NavMeshObstacle obj in FindObjectsOfType<NavMeshObstacle>().ToList())
        {
            if (obj.carving == false)
                Debug.Log(obj.gameObject.name, obj.gameObject);
        }
    }
}
