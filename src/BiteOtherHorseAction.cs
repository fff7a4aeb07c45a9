/*
 * Sends an animal toward a partner found by the base class and keeps it within 5 units; DoActions
 * never reports done, so the action lasts until broken or finished.
 */
using UnityEngine;

public class BiteOtherHorseAction : InteractWithOtherHorseAction {
    AnimalInfo _foundAnimal;

    public override bool CanDoAction(AnimalAI animalAi) {
        // Stored for DoActions, which assumes CanDoAction returned true just before the start.
        _foundAnimal = FindAnimalToPlayWith(animalAi.AnimalInfo);

        if (_foundAnimal == null) {
            return false;
        }

        return true;
    }

    public override void OnStartAction(AnimalAI animalAi) {
    }

    public override bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        animalBehaviour.GoToTarget(5, true, _foundAnimal.transform, true, true);
        return false;
    }

    public override bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        return true;
    }

    public override void FinishWithAction() {
        _foundAnimal = null;
    }
}
