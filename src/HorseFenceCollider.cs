/*
 * Lets a collider object lead back to the fence it belongs to.
 */
using UnityEngine;


public class HorseFenceCollider : MonoBehaviour
{
    [SerializeField] private HorseFence _fence;

    public HorseFence Fence => _fence;
}
