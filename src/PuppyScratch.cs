/*
 * Runs the Scratch animator state once per action run and finishes when the animator's base layer
 * moves off it. OnStartAction clears the started flag before the first DoActions call, and
 * FinishWithAction clears it again. CanDoAction accepts every animal.
 */
using UnityEngine;

public class PuppyScratch : MonoBehaviour, IUsableByAnimal
{
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public bool IsImportant { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }

    private bool animationStarted;
    /// <summary>
    /// Interrupting does not cut the animation short. Like DoActions, it starts Scratch if needed
    /// and returns true only after the state has ended.
    /// </summary>
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Scratch"))
            {
                return true;
            }
        } 
        else if (!animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Scratch"))
            {
                animationStarted = true;
                animalBehaviour.Animation.Animator.Play("Scratch", 0);
            }
            return false;
        }
        return false;
    }
    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Scratch"))
            {
                return true;
            }
        }
        else if (!animationStarted)
        {
            // Example: on the first call with the animal idle, Scratch is played and the flag is
            // set. Calls keep returning false while Scratch runs, and the first call after it
            // leaves returns true.
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Scratch"))
            {
                animationStarted = true;
                animalBehaviour.Animation.Animator.Play("Scratch", 0);
            }
            return false;
        }
        return false;
    }
    public void FinishWithAction()
    {
        animationStarted = false;
    }
    public bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }
    public void OnStartAction(AnimalAI animalAi)
    {
        animationStarted = false;
    }
}
