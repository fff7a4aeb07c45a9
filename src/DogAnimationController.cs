/*
 * Dog-specific animation calls on top of AnimalAnimationController: it sets the walk style through
 * the MovementType integer and plays the bark, leg-up pee and sniff states by name.
 */
using UnityEngine;

public class DogAnimationController : AnimalAnimationController
{
    private DogWalkType _currentWalkType;

    public void SetWalkType(DogWalkType toSet)
    {
        _currentWalkType = toSet;
        _animator.SetInteger(_walkTypeKey, (int)toSet);
    }

    public void SetRandomWalkType()
    {
        // Random.Range(0, 2) with ints returns 0 or 1, so only the first two DogWalkType values
        // can be picked.
        _currentWalkType = (DogWalkType)Random.Range(0, 2);
        _animator.SetInteger(_walkTypeKey, (int)_currentWalkType);
    }

    private readonly string _cleanEars = "CleanEars";
    private readonly string _peeLegLeft = "Pee left leg";
    private readonly string _peeLegRight = "Pee right leg";
    private readonly string _barkAtATree = "Bark at a tree";
    private readonly string _walkTypeKey = "MovementType";

    public void BarkAtATree()
    {
        // The call is skipped while the state is already playing, so repeated calls don't restart
        // the clip.
        if (IsInState(_barkAtATree))
        {
            return;
        }
        
        _animator.Play(_barkAtATree);
    }

    public void PeeLegUp(bool right)
    {
        _animator.Play(right ? _peeLegRight : _peeLegLeft);
    }

    public override bool IsPeeing()
    {
        // Any transition on layer 0 also counts, so this stays true while blending out of a pee
        // state and during any other transition on that layer.
        return IsInState(_peeLegRight) || IsInState(_peeLegLeft) || IsInState(_pee) || Animator.IsInTransition(0);
    }

    public void Sniff()
    {
        _animator.Play("Sniff");
    }
}
