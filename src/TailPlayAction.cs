/*
 * Plays TailPlay once, ends when the animator leaves that state, and then applies a change of 5 to
 * the animal's Fun need. animationStarted records whether the clip has been started. The first
 * call that finds the animator outside TailPlay starts the clip, and any later such call ends the
 * action. BreakAction follows the same steps, so breaking lets the clip finish.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;

public class TailPlayAction : MonoBehaviour, IUsableByAnimal
{
    #region Implementation of IUsableByAnimal
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool NotInterruptible { get; set; } = false;
    public bool CurrentlyUsed { get; set; }

    public AnimalAI Animal { get; set; }
    public bool IsImportant { get; set; } = false;
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    #endregion
    
    /// <summary>
    /// False until this action has started the clip; reset on both start and finish so each use
    /// plays the clip once.
    /// </summary>
    bool animationStarted;
    
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animationStarted)
        {
            if (animalBehaviour.Animation.Animator.
                GetCurrentAnimatorStateInfo(0).IsName("TailPlay") == false)
            {
                return true;
            }
        }
        
        if (animationStarted == false)
        {
            if (animalBehaviour.Animation.Animator.
                    GetCurrentAnimatorStateInfo(0).IsName("TailPlay") == false)
            {
                // The flag is set in the same call that starts the clip, so the next call that
                // sees the animator outside TailPlay treats the clip as done.
                animationStarted = true;
                animalBehaviour.Animation.Animator.Play("TailPlay", 0);
            }
        }

        return false;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animationStarted)
        {
            if (animalBehaviour.Animation.Animator.
                    GetCurrentAnimatorStateInfo(0).IsName("TailPlay") == false)
            {
                return true;
            }
        }
        
        if (animationStarted == false)
        {
            if (animalBehaviour.Animation.Animator.
                    GetCurrentAnimatorStateInfo(0).IsName("TailPlay") == false)
            {
                animationStarted = true;
                animalBehaviour.Animation.Animator.Play("TailPlay", 0);
            }
        }

        return false;
    }

    public void FinishWithAction()
    {
        // Applies the Fun change each time the action finishes, including after a break.
        Animal.AnimalInfo.InternalState.ModifyStatus(5, 0, AnimalNeedType.Fun, false);

        animationStarted = false;
        Animal = null;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        animationStarted = false;
    }
}
