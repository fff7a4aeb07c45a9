/*
 * Makes the animal sneeze once: the Sneeze animator state is played on the first call, and the
 * action ends when layer 0 is no longer in it. The started flag is the only state; it is cleared
 * on start and on finish. CanDoAction always returns true.
 */
using UnityEngine;

public class PuppySneeze : MonoBehaviour, IUsableByAnimal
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
    /// Set when this component calls Play. A Sneeze already in progress on the first call is left
    /// to finish and is then played again.
    /// </summary>
    private bool animationStarted;
    /// <summary>
    /// Mirrors DoActions, so the break completes only after the sneeze animation has run out.
    /// </summary>
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Sneeze"))
            {
                return true;
            }
        } 
        else if (!animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Sneeze"))
            {
                animationStarted = true;
                animalBehaviour.Animation.Animator.Play("Sneeze", 0);
            }
            return false;
        }
        return false;
    }
    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animationStarted)
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Sneeze"))
            {
                return true;
            }
        }
        else if (!animationStarted)
        {
            // Checking the state before calling Play avoids restarting a Sneeze that is already
            // running.
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Sneeze"))
            {
                animationStarted = true;
                animalBehaviour.Animation.Animator.Play("Sneeze", 0);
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
