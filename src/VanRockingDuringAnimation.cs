/*
 * Each frame copies the world rotation of a reference transform onto a target transform. When no
 * reference is assigned, Start looks for a "Rotate Point" child of the parent and logs a warning
 * if either is missing.
 */
using UnityEngine;

public class VanRockingDuringAnimation : MonoBehaviour
{
    [SerializeField] private Transform _referenceRotation = null;
    [SerializeField] private Transform _objectToRotate = null;

    void Start()
    {
        if (_referenceRotation == null)
        {
            try
            {
                // Fails with a null reference when there is no parent or no such child, which the
                // catch below turns into a warning.
                _referenceRotation = transform.parent.Find("Rotate Point").transform;
            }
            catch(System.NullReferenceException)
            {
                Debug.LogWarning("Could not find the \"Rotate Point\" object required to properly animate the Van");
            }
        }
    }

    private void Update()
    {
        UpdateAnimationRotation();
    }

    private void UpdateAnimationRotation()
    {
        if (_referenceRotation == null)
            return;

        _objectToRotate.transform.rotation = _referenceRotation.rotation;
    }
}
