/*
 * Adds to the shared animation controller a toggle for the cat animator's JumpOnHut bool
 * parameter.
 */
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class CatAnimationController : AnimalAnimationController
{
    private readonly string _jumpOnHut = "JumpOnHut";
    private CatWalkType _walkType;
    
    public void ToggleJumpOnHut(bool toggle)
    {
        _animator.SetBool(_jumpOnHut, toggle);
    }
}
