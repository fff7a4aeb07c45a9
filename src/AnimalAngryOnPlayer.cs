/*
 * Makes an animal turn toward the player and play its "Angry" animation once. CanDoAction accepts
 * only when the animal's general status level is below the injected MinTrusting setting and the
 * player is within 10 units. As a side effect, it stores the player as both target and look-at
 * target. DoActions then rotates toward that target, starts "Angry" with a sound, and reports
 * completion once the animator has left the "Angry" state. BreakAction does the same but plays no
 * sound, and FinishWithAction clears the target and the flag so the next run starts fresh.
 */
using UnityEngine;
using Zenject;

public class AnimalAngryOnPlayer : MonoBehaviour, IUsableByAnimal
{
    [Inject] private readonly PlayerInfo _player;
    [Inject] private readonly AnimalSetting _animalSetting;

    private Transform _target;
    private bool _isAngryNow;

    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool NotInterruptible { get; set; } = true;
    public bool CurrentlyUsed { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // The target is set by CanDoAction and cleared by FinishWithAction; without one there is
        // nothing to face, so the action reports done at once.
        if (_target == null)
        {
            return true;
        }
        // Once the clip has been started, the action ends as soon as layer 0 is no longer in
        // "Angry".
        if (_isAngryNow)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Angry"))
            {
                return true;
            }
        }
        // The clip starts only after RotateToTarget returns true, and the state check keeps an
        // already running "Angry" clip from being restarted at time 0.
        if (!_isAngryNow && animalBehaviour.RotateToTarget(_target, 0, 0))
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Angry"))
            {
                Animal.Behaviour.Animation.Animator.Play("Angry", 0, 0);
                _isAngryNow = true;
            }
        }
        return false;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (_target == null)
        {
            return true;
        }
        if (_isAngryNow)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Angry"))
            {
                return true;
            }
        }
        if (!_isAngryNow && animalBehaviour.RotateToTarget(_target, 0, 0))
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Angry"))
            {
                Animal.Behaviour.Animation.Animator.Play("Angry", 0, 0);
                animalBehaviour.PlayAngrySound();
                _isAngryNow = true;
            }
        }
        return false;
    }

    public void FinishWithAction()
    {
        _target = null;
        _isAngryNow = false;
    }

    public bool CanDoAction( AnimalAI animalAi )
    {
        // Animals at or above the trust threshold refuse this action, e.g. with MinTrusting 50 a
        // level of 50 returns false.
        if ( animalAi.AnimalInfo.InternalState.GeneralStatusLevel >= _animalSetting.MinTrusting )
        {
            return false;
        }
        // The target is stored before the distance test, so a refusal at more than 10 units still
        // leaves the player set as target and look-at target.
        SetTarget(_player.transform);
        if ( Vector3.Distance( _player.transform.position, transform.position ) > 10 )
        {
            return false;
        }
        return true;
    }

    public void OnStartAction( AnimalAI animalAi )
    {
        Animal = animalAi;
    }
    
    /// <summary>
    /// Besides storing the target, this makes the look-at logic track it for the whole action.
    /// </summary>
    private void SetTarget(Transform target)
    {
        _target = target;
        TargetToLookAt = _target;
        LookAtTarget = LookingAtTarget.Always;
    }
}
