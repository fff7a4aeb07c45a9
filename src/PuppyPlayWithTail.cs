/*
 * Plays the PlayTail animator state once per action run and reports completion when the base layer
 * leaves it. BreakAction and DoActions share the same logic, so an interrupt also waits for the
 * animation to end.
 */
using UnityEngine;

public class PuppyPlayWithTail : MonoBehaviour
{
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public bool IsImportant { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }

    /// <summary>
    /// Set when PlayTail is started. If the state is already playing on the first call, the flag
    /// stays false, and the state is played again once it ends.
    /// </summary>
    private bool animationStarted;
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayTail"))
            {
                return true;
            }
        }
        else if (!animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayTail"))
            {
                animationStarted = true;
                animalBehaviour.Animation.Animator.Play("PlayTail", 0);
            }
            return false;
        }
        return false;
    }
    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayTail"))
            {
                return true;
            }
        }
        else if (!animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayTail"))
            {
                animationStarted = true;
                animalBehaviour.Animation.Animator.Play("PlayTail", 0);
            }
            return false;
        }
        return false;
    }
    /// <summary>
    /// Clearing the flag in both FinishWithAction and OnStartAction makes each new run start the
    /// animation afresh.
    /// </summary>
    public void FinishWithAction()
    {
        animationStarted = false;
    }
    public void OnStartAction(AnimalAI animalAi)
    {
        animationStarted = false;
    }
}
