/*
 * Lets the player drop a held animal into a kitten cage, and releases it from the cage module when
 * it is picked up again. Use checks the held item, and PutAnimalInCage registers the animal with
 * the KittensCage and places it on the cage module. The AnimalPickedUpEvent subscription undoes
 * that placement.
 */
using UnityEngine;

public class KittenCageInteractable : Interactable
{
    [SerializeField]
    private KittensCage _kittensCage;

    protected override void OnEnable()
    {
        base.OnEnable();
        _signalBus.Subscribe<AnimalPickedUpEvent>(OnAnimalPickUp);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _signalBus.Unsubscribe<AnimalPickedUpEvent>(OnAnimalPickUp);
    }

    public override void Use()
    {
        var heldInteractable = _player.HeldInteractable();
        if (heldInteractable == null)
            return;

        if (heldInteractable.InteractableType != InteractableTypes.Animal)
            return;
        
        // The InteractableType check alone does not guarantee the component type, so a failed cast
        // is logged and ignored.
        var animal = heldInteractable as AnimalInteraction;

        if (animal == null)
        {
            Debug.Log($"Interactive object of type{InteractableTypes.Animal} don't have {typeof(AnimalInteraction)}");
            return;
        }
        
        PutAnimalInCage(animal);
    }

    private void PutAnimalInCage(AnimalInteraction animal)
    {
        // The cage decides whether the animal may go in; nothing changes when it refuses.
        if (!_kittensCage.AbleToPutAnimal(animal.AnimalInfo))
            return;
        
        _kittensCage.PutAnimalInside(animal.AnimalInfo);
        
        animal.SetDropPoint(_kittensCage.AnimalPosition.position);
        animal.SetAnimationType(AnimationType.PutOffTheDogOnTheTable);
        animal.AnimalInfo.AnimalBehaviourController.Animation.SetYOffset(_kittensCage.AnimalPosition.position.y);
        animal.GetRaiseAction().DoNotEnableAgent = false;
        animal.GetRaiseAction().Raising = false;
        animal.PutOnModule(ModuleFunctionType.KittenCage);
        
        // After placement, the animal's free will is toggled on, its navigation agent is disabled,
        // and ForceToDropObjectEvent makes the player let go of it.
        _signalBus.Fire(new ToggleFreeWillEvent{AnimalInfo = animal.AnimalInfo, Toggle = true});
        animal.AnimalInfo.AnimalBehaviourController.ToggleAgent(false);
        _signalBus.Fire<ForceToDropObjectEvent>();
    }

    private void OnAnimalPickUp(AnimalPickedUpEvent animal)
    {
        // Ignores pickups of animals not assigned to this cage or already outside it. Otherwise it
        // restores the animation offset set during placement and takes the animal off the module.
        if (!_kittensCage.AssignedAnimals.Contains(animal.AnimalInfo))
            return;
        
        if(!animal.AnimalInfo.AnimalCageInfo.IsInsideCage)
            return;

        animal.AnimalInfo.AnimalBehaviourController.Animation.ReturnToDefaultOffset();
        animal.AnimalInfo.Interaction.TakeOffFromModule();
    }
}
