/*
 * Hands a spring toy to an animal instead of acting itself. CanDoAction looks up a spring cat toy
 * from the scene items using this position, the animal's navigation agent and its location
 * checker, and adds that toy to the animal's actions. This component's own action methods end at
 * once or do nothing.
 */
using UnityEngine;
using Zenject;

public class PlayWithSpringToy : MonoBehaviour, IUsableByAnimal
{
    [Inject] private readonly ItemsOnSceneDataBase _itemsOnScene;

    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; }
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
        // A missing toy, a Sick perk, or PattingAction being off each stop the toy from being
        // queued.
        var tmp = _itemsOnScene.GetSpringCatToy(transform.position, animalAi.Behaviour.GetAgent(), animalAi.AnimalInfo.LocationChecker);
        if (tmp == null)
            return false;

        if (animalAi.AnimalInfo.Parameters.CheckPerkExist("Sick"))
            return false;

        if (!animalAi.Behaviour.Animal.Interaction.PattingAction)
            return false;

        animalAi.AddAction(tmp);
        
        // False is returned even after the toy is queued, so this component never reports itself
        // as usable.
        return false;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        
    }
}
