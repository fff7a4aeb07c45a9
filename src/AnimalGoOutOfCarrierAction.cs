/*
 * A scripted animal action that walks the animal to one point given through SetPoint. It is
 * important, not interruptible and always allowed to start by default. Starting it records the
 * animal, finishing clears it, and both the normal and the break path only move toward the stored
 * point.
 */
using UnityEngine;

public class AnimalGoOutOfCarrierAction : MonoBehaviour, IUsableByAnimal
{
    public ImpatienceThreshold ImpatienceThreshold { get ; set ; }

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;

    public bool NotInterruptible { get; set; } = true;

    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Randomly;

    public bool IsImportant { get; set; } = true;

    public bool UnableToUse { get; set; }

    public AnimalAI Animal { get; set; }

    public bool CurrentlyUsed { get; set; }
    public Transform TargetToLookAt { get; set; }

    private Vector3 _goToPoint;

    /// <summary>
    /// Must be called before the action runs. Otherwise the target stays at the default zero
    /// vector.
    /// </summary>
    public void SetPoint(Vector3 point)
    {
        _goToPoint = point;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
    }

    /// <summary>
    /// Breaking does not cut the walk short. It keeps moving toward the same point with the same
    /// 0.2 tolerance and returns whatever GoToPoint reports, just as DoActions does.
    /// </summary>
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalBehaviour.GoToPoint(0.2f, false, _goToPoint))
        {
            return true;
        }
        return false;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalBehaviour.GoToPoint(0.2f, false, _goToPoint))
        {
            return true;
        }
        return false;
    }

    public void FinishWithAction()
    {
        Animal = null;
    }
}
