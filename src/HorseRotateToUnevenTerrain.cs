/*
 * Tilts a transform to follow the ground slope. On each physics step it casts rays down from a
 * front point and a back point onto the target layer. It then eases the transform toward a
 * rotation that faces from the back hit to the front hit, keeping this object's right axis level.
 */
using UnityEngine;

public class HorseRotateToUnevenTerrain : MonoBehaviour
{
    [SerializeField]
    private float     _rotationSpeed = 10;
    [SerializeField]
    private Transform _frontRaycastPosition;
    [SerializeField]
    private Transform _backRaycastPosition;
    [SerializeField]
    private Transform _transformToRotate;
    [SerializeField]
    private LayerMask _targetLayer;
    [SerializeField]
    private float     _maxRotationOnEdge;

    void FixedUpdate()
    {
       AdjustRotation();
    }

    private void AdjustRotation()
    {
        // If either ray misses, the rotation stays as it is for this step.
        if (!Physics.Raycast(_frontRaycastPosition.position, Vector3.down, out var firstHit, Mathf.Infinity, _targetLayer))
            return;

        if (!Physics.Raycast(_backRaycastPosition.position, Vector3.down, out var secondHit, Mathf.Infinity, _targetLayer))
            return;

        // Negating gives the front-to-back direction; crossing right with it twice yields the
        // back-to-front direction with its sideways part removed, which is used as forward.
        var cross = Vector3.Cross(transform.right, (-(firstHit.point - secondHit.point)).normalized);

        // Slerp fraction is speed times step: 10 at a 0.02 s fixed step covers 20% of the
        // remaining angle per step.
        _transformToRotate.rotation = Quaternion.Slerp(_transformToRotate.rotation, 
            Quaternion.LookRotation(Vector3.Cross(transform.right, cross)), _rotationSpeed * Time.deltaTime);

        if(_transformToRotate.rotation.x >= _maxRotationOnEdge)
            JumpOffEdge();
    }

    private void JumpOffEdge()
    {

    }
}
