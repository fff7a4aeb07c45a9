/*
 * Plays the Meow animation once on layer 0 and ends when the animator leaves that state. The
 * animationStarted flag, reset by OnStartAction and FinishWithAction, separates the frame that
 * starts the clip from the frames that wait for it to end. Breaking switches straight to Moving
 * and finishes in one call.
 */
using UnityEngine;

public class CatMeow : MonoBehaviour, IUsableByAnimal
{
    private bool animationStarted = false;

    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public bool IsImportant { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        animalBehaviour.Animation.Animator.Play("Moving", 0);
        return true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Meow"))
            {
                return true;
            }
        }
        // If Meow is already playing when the action starts, nothing is started and the flag stays
        // false, so a new Meow begins only after the current one ends.
        if (!animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Meow"))
            {
                animationStarted = true;
                animalBehaviour.Animation.Animator.Play("Meow", 0);
            }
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
