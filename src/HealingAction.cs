/*
 * Holds an animal still while the player treats it. The start disables the navigation agent and,
 * 0.1 seconds later, makes the animal usable by the player and interruptible. DoActions never
 * finishes by itself, so the action lasts until it is broken or finished, and finishing withdraws
 * player use.
 */
using DG.Tweening;
using UI_Main.PutDownPicker;
using UnityEngine;
using Zenject;

public class HealingAction : MonoBehaviour, IUsableByAnimal {
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool IsImportant { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }


    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        return true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        return false;
    }

    public void FinishWithAction() {
        // Cancels the delayed call in case the action ends within 0.1 seconds, so it cannot enable
        // player use afterwards. Needs the Animal set by OnStartAction.
        CancelInvoke("SetUsableByPlayer");
        Animal.AnimalInfo.Interaction.CanBeUsedByPlayer(false);
        Animal = null;
        NotInterruptible = false;
    }

    public bool CanDoAction(AnimalAI animalAi) {
        return true;
    }

    public void OnStartAction(AnimalAI animalAi) {
        Animal = animalAi;
        animalAi.Behaviour.ToggleAgent(false);
        Invoke("SetUsableByPlayer", 0.1f);
    }

    void SetUsableByPlayer() {
        Animal.AnimalInfo.Interaction.CanBeUsedByPlayer(true);
        NotInterruptible = false;
    }


    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool NotInterruptible { get; set; } = true;
}
