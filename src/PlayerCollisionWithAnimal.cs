/*
 * Pushes the player's rigidbody out of animals' box bounds. Trigger enter and exit keep a list of
 * AnimalBounds whose own MyCollider was touched. Each FixedUpdate sums a push from every listed
 * animal and applies it as an acceleration.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CapsuleCollider))]
public class PlayerCollisionWithAnimal : MonoBehaviour
{
    [SerializeField] private AnimationCurve _pushStrengthByXDepth;
    [SerializeField] private float _pushForcescale = 15000f;

    [SerializeField] private Rigidbody _rigidbody;
    [SerializeField] private float _negativeVelocityForceScale = 10f;
    [SerializeField, Range(0, 1), Tooltip("In percents")] private float _allowedZDepth = 0.25f;

    private CapsuleCollider _capsuleCollider;
    private List<AnimalBounds> _colidingAnimals = new List<AnimalBounds>();

    private void Start() {
        _capsuleCollider = GetComponent<CapsuleCollider>();
    }

    private void OnTriggerEnter(Collider other) {
        var bounds = other.GetComponent<AnimalBounds>();
        
        if (!bounds) return;
        
        // Duplicates are skipped, as are other colliders on the same object, so each animal counts
        // once.
        if (_colidingAnimals.Contains(bounds)) return;
        if (bounds.MyCollider != other) return;
        
        _colidingAnimals.Add(bounds);
    }

    private void OnTriggerExit(Collider other) {
        var bounds = other.GetComponent<AnimalBounds>();
        
        if (!bounds) return;
        
        if (!_colidingAnimals.Contains(bounds)) return;
        if (bounds.MyCollider != other) return;
        
        _colidingAnimals.Remove(bounds);
    }

    private void Update() {
    
    }

    private void FixedUpdate() {
        Vector3 totalPush = Vector3.zero;

        foreach (var item in _colidingAnimals) {
            if (item == null) continue;
            
            totalPush += GetPushForceFrom(item);
        }

        // Scaled by fixedDeltaTime before use as an acceleration. At 0.02 s, a push scale of 15000
        // becomes 300.
        totalPush *= Time.fixedDeltaTime;
        _rigidbody.AddForce(totalPush, ForceMode.Acceleration);
    }

    private Vector3 GetPushForceFrom(AnimalBounds animal) {
        Vector3 dirInAnim = animal.transform.InverseTransformPoint(transform.position);
        dirInAnim.y = 0;

        // Penetration along the animal's z axis, as a fraction of half the box plus the capsule
        // radius, rescaled to 0..1 within _allowedZDepth. For example, half size 1, radius 0.5 and
        // offset 1.2 give 0.8; then 1 − 0.8 = 0.2, and 0.2 / 0.25 = 0.8.
        float depthZ = Mathf.Abs(dirInAnim.z - animal.MyCollider.center.z) / ((animal.MyCollider.size.z / 2) + _capsuleCollider.radius);
        depthZ = Mathf.Clamp(1 - depthZ, 0, _allowedZDepth) / _allowedZDepth;
        dirInAnim.z = 0;

        // Same measure along x, without clamping. The curve turns it into a push strength.
        float depthX = 1 - (Mathf.Abs(dirInAnim.x - animal.MyCollider.center.x) / ((animal.MyCollider.size.x / 2) + _capsuleCollider.radius));
        
        float pushStrength = _pushStrengthByXDepth.Evaluate(depthX);

        // Velocity component along the push direction, in animal space. Moving away gives no term.
        // Moving inward gives a negative value, which the final subtraction turns into extra push
        // scaled by _negativeVelocityForceScale and depthZ.
        float velDir = Vector3.Dot(animal.transform.InverseTransformVector(_rigidbody.velocity), dirInAnim);
        if (velDir > 0) {
            velDir = 0;
        }
        else {
            velDir *= _negativeVelocityForceScale * depthZ;
        }

        pushStrength = Mathf.Clamp(pushStrength, 0, 100) * depthZ * depthZ * _pushForcescale;

        dirInAnim = animal.transform.TransformVector(dirInAnim);
        return dirInAnim.normalized * (pushStrength - velDir);
    }
}
