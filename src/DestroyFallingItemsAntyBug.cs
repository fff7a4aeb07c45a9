/*
 * Destroys any object that enters this object's trigger or collides with it.
 */
using UnityEngine;

public class DestroyFallingItemsAntyBug : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        Destroy(other.gameObject);
    }
    private void OnCollisionEnter(Collision collision)
    {
        Destroy(collision.gameObject);
    }
}
