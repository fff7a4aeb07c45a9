/*
 * Gives a cloth component its capsule colliders, dropping any collider whose name is in the
 * exclusion list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Reins : MonoBehaviour
{
    [SerializeField] private Cloth _cloth;
    [SerializeField] private List<string> _excludeFromCollidersList;
    public void InitClothColliders(CapsuleCollider[] colliders)
    {
        _cloth.capsuleColliders = colliders;
        // Names must match exactly and case-sensitively, and every collider sharing an excluded
        // name is removed.
        _cloth.capsuleColliders = _cloth.capsuleColliders
                                        .Where(x => !_excludeFromCollidersList.Contains(x.name))
                                        .ToArray();
    }
}
