/*
 * A MonoBehaviour component whose Start and Update methods do nothing.
 */
using UnityEngine;

public class AnimalAnimationsDoneReciver : MonoBehaviour
{
    private void Start()
    {
        
    }
    private void Update()
    {
        
    }
}
