/*
 * Holds an animal still for washing. OnStartAction turns its agent off and, 0.1 seconds later
 * through Invoke, makes it usable by the player and interruptible. DoActions forces the movement
 * animation to 0 and never finishes by itself, so washing ends through a break or from outside.
 * FinishWithAction cancels a pending Invoke, blocks player use, turns the agent back on and
 * unbinds the animal from the washing place given to Initialize.
 */
using UnityEngine;

public class WashingAction : MonoBehaviour, IUsableByAnimal
{
    private WashingPlace _washingPlace;
    

    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool NotInterruptible { get; set; } = true;
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Randomly;
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; }

    public void Initialize(WashingPlace place)
    {
        _washingPlace = place;
    }
    
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        animalBehaviour.Animation.ForceMovementAnimation(0);
        return false;
    }

    public void FinishWithAction()
    {
        // Cancelling first keeps a pending call from enabling player use again after the finish.
        CancelInvoke( nameof(SetUsableByPlayer) );
        Animal.AnimalInfo.Interaction.CanBeUsedByPlayer(false);
        Animal.Behaviour.ToggleAgent(true);
        // _washingPlace is set only by Initialize; this check skips a place that is unset or
        // destroyed.
        if (_washingPlace)
        {
            _washingPlace.UnbindAnimalFormWashingModule(Animal.AnimalInfo);
        }
        Animal = null;
        NotInterruptible = false;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        animalAi.Behaviour.ToggleAgent(false);
        Invoke( nameof(SetUsableByPlayer), 0.1f );
    }

    private void SetUsableByPlayer()
    {
        // The animal may already have been unbound by FinishWithAction before this delayed call
        // runs.
        if ( Animal != null )
        {
            Animal.AnimalInfo.Interaction.CanBeUsedByPlayer( true );
        }
        NotInterruptible = false;
    }
}
