using UnityEngine;

/// <summary>
/// Something an animal can do or use: the AI queues it, asks CanDoAction, then calls DoActions
/// each frame until it returns true, or BreakAction when it must stop.
/// </summary>
public interface IUsableByAnimal
{
    AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    ImpatienceThreshold ImpatienceThreshold { get; set; }
    bool UnableToUse { get; set; }
    bool NotInterruptible { get; set; }
    bool IsImportant { get; set; }
    bool CurrentlyUsed { get; set; }
    AnimalAI Animal { get; set; }
    LookingAtTarget LookAtTarget { get; set; }
    Transform TargetToLookAt { get; set; }

    bool CanDoAction(AnimalAI animalAi);
    void OnStartAction(AnimalAI animalAi);
    bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi);
    bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi);
    void FinishWithAction();
}
