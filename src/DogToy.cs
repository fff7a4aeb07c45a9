/*
 * Dog toy that meets the animal-usable interface with no behaviour of its own. DoActions and
 * BreakAction return true on their first call, so any action started on it ends at once, and
 * CanDoAction always accepts. Picking it up and dropping it toggle UnableToUse, the same flag the
 * cat toy checks to stop an action.
 */
using UnityEngine;
using Zenject;

public class DogToy : Interactable, IUsableByAnimal
{
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; }

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;

    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Randomly;

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return true;
    }

    public void FinishWithAction()
    {
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
    }

    #region Events Methods

    public override void OnPickUp()
    {
        base.OnPickUp();
        UnableToUse = true;
    }

    public override void OnDrop()
    {
        base.OnDrop();
        UnableToUse = false;
    }

    #endregion
}
