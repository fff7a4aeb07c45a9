/*
 * A component whose Start and Update bodies are empty, so it does nothing per frame.
 */
using UnityEngine;

public class DiseaseSkinPose : MonoBehaviour
{
    [SerializeField] void Start()
    {
        
    }

    void Update()
    {
        
    }
}
