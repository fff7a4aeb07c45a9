/*
 * Moves the object forward every frame and destroys it 120 seconds after Start.
 */
using UnityEngine;

public class Bird : MonoBehaviour
{
    private void Start()
    {
        Destroy(gameObject, 120);
    }

    private void Update()
    {
        transform.Translate(transform.forward * Time.deltaTime * 5);
    }
}
