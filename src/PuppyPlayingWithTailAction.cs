/*
 * Plays the PlayWithTail animator state as a one-shot action: the first call starts it, and later
 * calls wait until the base layer has left that state, then report done. CanDoAction always allows
 * it. OnStartAction and FinishWithAction clear the started flag so each run begins again.
 */
using UnityEngine;

public class PuppyPlayingWithTailAction : MonoBehaviour, IUsableByAnimal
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

    /// <summary>
    /// True once Play has been called for this run. Before that, a call that finds PlayWithTail
    /// already active only waits, then plays the state anew after it ends.
    /// </summary>
    private bool animationStarted;
    /// <summary>
    /// Uses the same steps as DoActions, so a break also lets the animation run to its end before
    /// it reports true.
    /// </summary>
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithTail"))
            {
                return true;
            }
        }
        else if (!animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithTail"))
            {
                animationStarted = true;
                animalBehaviour.Animation.Animator.Play("PlayWithTail", 0);
            }
            return false;
        }
        return false;
    }
    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithTail"))
            {
                return true;
            }
        }
        else if (!animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithTail"))
            {
                animationStarted = true;
                animalBehaviour.Animation.Animator.Play("PlayWithTail", 0);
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
