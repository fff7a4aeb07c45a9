/*
 * Exposes this object's BoxCollider size, fetching the collider in Awake when no reference was
 * serialized.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class AnimalBounds : MonoBehaviour
{
    [field: SerializeField] public BoxCollider MyCollider { get; set; }
    public Vector3 Size => MyCollider.size;

    void Awake()
    {
        if (MyCollider == null)
            MyCollider = GetComponent<BoxCollider>();
    }
}
