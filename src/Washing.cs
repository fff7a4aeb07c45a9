/*
 * Plays a washing animation in one of two randomly chosen variants, loops it for 5 to 9 seconds,
 * then plays the matching finish clip. OnStartAction picks the start clip with even odds and sets
 * the loop duration. DoActions counts time only while a loop state plays and, once the delay has
 * passed, switches to the finish clip. BreakAction ends at once when no washing state is playing;
 * otherwise it cuts a loop short to its finish clip and waits. FinishWithAction also plays the
 * finish clip if a loop is still running, and resets the timer.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;

public class Washing : MonoBehaviour, IUsableByAnimal
{
    #region Implementation of IUsableByAnimal
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }

    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    #endregion

    private float _cleaningDelay;
    private float _cleaningTimer;
    public bool IsImportant { get; set; } = false;
    
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        
        // While the animator is in any of the six washing states the break keeps waiting; it
        // completes only once none of them is playing.
        if (animalBehaviour.Animation.Animator.
            GetCurrentAnimatorStateInfo(0).IsName("WashingLoop") == false &&
            animalBehaviour.Animation.Animator.
            GetCurrentAnimatorStateInfo(0).IsName("WashingLoop2") == false &&
            animalBehaviour.Animation.Animator.
            GetCurrentAnimatorStateInfo(0).IsName("WashingFinish") == false &&
            animalBehaviour.Animation.Animator.
            GetCurrentAnimatorStateInfo(0).IsName("WashingFinish2") == false &&
            animalBehaviour.Animation.Animator.
            GetCurrentAnimatorStateInfo(0).IsName("WashingStart") == false &&
            animalBehaviour.Animation.Animator.
            GetCurrentAnimatorStateInfo(0).IsName("WashingStart2") == false)
        {
            return true;
        }

        if (animalBehaviour.Animation.Animator.
                GetCurrentAnimatorStateInfo(0).IsName("WashingLoop") ||
            animalBehaviour.Animation.Animator.
                GetCurrentAnimatorStateInfo(0).IsName("WashingLoop2"))
        {
            // The finish clip matches the loop variant: WashingLoop leads to WashingFinish and
            // WashingLoop2 to WashingFinish2.
            if (animalBehaviour.Animation.Animator.
                GetCurrentAnimatorStateInfo(0).IsName("WashingLoop"))
            {
                animalAi.Behaviour.Animation.Animator.Play("WashingFinish", 0, 0f);
            }
            else
            {
                animalAi.Behaviour.Animation.Animator.Play("WashingFinish2", 0, 0f);
            }
            
            // Returns false so the finish clip can play; a later call returns true once no washing
            // state remains.
            return false;
        }
        
        return false;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalBehaviour.Animation.Animator.
                GetCurrentAnimatorStateInfo(0).IsName("WashingLoop") ||
            animalBehaviour.Animation.Animator.
                GetCurrentAnimatorStateInfo(0).IsName("WashingLoop2"))
        {
            // Time accumulates only during the loop states, so the start clip does not count
            // toward the delay.
            _cleaningTimer += Time.deltaTime;

            if (_cleaningTimer >= _cleaningDelay)
            {
                if (animalBehaviour.Animation.Animator.
                    GetCurrentAnimatorStateInfo(0).IsName("WashingLoop"))
                {
                    animalAi.Behaviour.Animation.Animator.Play("WashingFinish", 0, 0f);
                }
                else
                {
                    animalAi.Behaviour.Animation.Animator.Play("WashingFinish2", 0, 0f);
                }
                
                // Ends the action only if the animator still reports a loop state after the Play
                // call; the finish clip keeps playing after the action has ended.
                if (animalBehaviour.Animation.Animator.
                    GetCurrentAnimatorStateInfo(0).IsName("WashingLoop")) return true;
                if (animalBehaviour.Animation.Animator.
                    GetCurrentAnimatorStateInfo(0).IsName("WashingLoop2")) return true;
            }
        }
        
        return false;
    }

    public void FinishWithAction()
    {
        if (Animal.Behaviour.Animation.Animator.
                GetCurrentAnimatorStateInfo(0).IsName("WashingLoop") ||
            Animal.Behaviour.Animation.Animator.
                GetCurrentAnimatorStateInfo(0).IsName("WashingLoop2"))
        {
            if (Animal.Behaviour.Animation.Animator.
                GetCurrentAnimatorStateInfo(0).IsName("WashingLoop"))
            {
                Animal.Behaviour.Animation.Animator.Play("WashingFinish", 0, 0f);
            }
            else
            {
                Animal.Behaviour.Animation.Animator.Play("WashingFinish2", 0, 0f);
            }
        }
        
        // Reset so the next wash counts its delay from zero.
        _cleaningTimer = 0;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        
        // Even odds between the two variants, and the variant carries through to the matching loop
        // and finish clips.
        if (Random.value < 0.5f)
        {
            animalAi.Behaviour.Animation.Animator.Play("WashingStart", 0, 0f);
        }
        else
        {
            animalAi.Behaviour.Animation.Animator.Play("WashingStart2", 0, 0f);
        }

        // Both arguments are integers, so the integer overload applies and the delay is a whole
        // number of seconds from 5 to 9.
        _cleaningDelay = Random.Range(5, 10);
    }
}
