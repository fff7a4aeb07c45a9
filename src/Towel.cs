/*
 * Carries a cloth whose capsule collider objects are active only while held; pick-up disables the
 * box collider and drop restores it. While held, each frame records the AnimalShaderController of
 * a focused object tagged _animalTag.
 */
using UnityEngine;

public class Towel : Interactable
{
    [SerializeField] private BoxCollider _coll;
    [SerializeField] private Cloth _cloth;
    [SerializeField] private string _animalTag = "Animal";

    private AnimalShaderController _lastTouchedAnimal;

    private void Update()
    {
        TryToDryAnimal();
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
        
        foreach (CapsuleCollider clothCapsuleCollider in _cloth.capsuleColliders)
        {
            clothCapsuleCollider?.gameObject?.SetActive(true);
        }
        
        _coll.enabled = false;
    }

    public override void OnDrop()
    {
        base.OnDrop();
        
        foreach (CapsuleCollider clothCapsuleCollider in _cloth.capsuleColliders)
        {
            clothCapsuleCollider?.gameObject?.SetActive(false);
        }

        _coll.enabled = true;
    }

    private void TryToDryAnimal()
    {
        if (!_isHeld)
            return;

        if (_player.FocusedInteractable() == null) return;

        if (_animalTag != _player.FocusedObject().tag) return;
        
        // GetComponent yields null if the tagged object has no shader controller.
        _lastTouchedAnimal = _player.FocusedObject().GetComponent<AnimalShaderController>();
    }
}
