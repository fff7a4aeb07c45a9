/*
 * Plays the Stretching animation once and ends as soon as the animator leaves that state.
 * OnStartAction starts the clip from the beginning. DoActions and BreakAction both return true
 * only when layer 0 is no longer in Stretching, so a break waits for the clip to finish. Any
 * animal can use this action.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;

public class Stretching : MonoBehaviour, IUsableByAnimal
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
    public bool IsImportant { get; set; } = false;
    #endregion

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // While the clip plays the break is refused, so the stretch is never cut short.
        if (animalBehaviour.Animation.Animator.
                GetCurrentAnimatorStateInfo(0).IsName("Stretching") == false)
        {
            return true;
        }
        
        return false;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalBehaviour.Animation.Animator.
            GetCurrentAnimatorStateInfo(0).IsName("Stretching") == false)
        {
            return true;
        }

        return false;
    }

    public void FinishWithAction()
    {
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        // No condition: the action is always available.
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        Animal.Behaviour.Animation.Animator.Play("Stretching", 0, 0f);
    }
}
