using UnityEngine;
using UnityEngine.AI;

public class AgentTester : MonoBehaviour
{
    private NavMeshAgent agent;

    public Transform dest;


    // Start is called before the first frame update
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        // Sets the destination only once, at start. A later move of dest is not followed.
        agent.SetDestination(dest.position);
        
    }
}
