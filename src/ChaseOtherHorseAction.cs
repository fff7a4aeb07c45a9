/*
 * Lets a horse in a horse run chase another horse of the same type. Starting the action hands the
 * partner an IsBeingChasedByHorseAction through the signal bus and subscribes to that action's
 * EndedAction. The chase then ends only when this horse has caught up with the partner after that
 * event has fired. Break and finish unsubscribe again.
 */
using System;
using UnityEngine;
using Zenject;

public class ChaseOtherHorseAction : InteractWithOtherHorseAction {
    [Inject] readonly SignalBus _signalBus;
    
    bool _otherHorseGotBored;
    AnimalInfo _foundAnimal;
    Vector3 _randomTarget;
    private IsBeingChasedByHorseAction _isBeingChasedByHorseAction;

    public override bool CanDoAction(AnimalAI animalAi) {
        // The partner chosen here is used by OnStartAction, so CanDoAction must succeed right
        // before the action starts.
        _foundAnimal = FindAnimalToPlayWith(animalAi.AnimalInfo);

        if (_foundAnimal == null) {
            return false;
        }

        if (animalAi.AnimalInfo.LocationChecker.Location == null) {
            return false;
        }

        if (animalAi.AnimalInfo.LocationChecker.Location.ThisLocation != LocationType.HorseRun) {
            return false;
        }

        return true;
    }

    public override void OnStartAction(AnimalAI animalAi) {
        // Reset per run, because only the partner's EndedAction callback sets it.
        _otherHorseGotBored = false;
        _isBeingChasedByHorseAction = _foundAnimal.GetComponentInChildren<IsBeingChasedByHorseAction>();
        _isBeingChasedByHorseAction.ChasingHorse = animalAi.AnimalInfo;
        _isBeingChasedByHorseAction.EndedAction += OtherAnimalGotBored;
        // The partner's current interaction is stopped first, and only then is the being-chased
        // action queued on it.
        _signalBus.Fire(new StopAnimalInteractionEvent() {AnimalInfo = _foundAnimal});
        _signalBus.Fire(new AddAnimalActionEvent() {AnimalInfo = _foundAnimal, Action = _isBeingChasedByHorseAction});
        _randomTarget = transform.position;
    }

    public override bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        if (_foundAnimal == null) {
            return true;
        }

        // Both conditions are needed: catching up without the bored signal, or the signal while
        // still far away, keeps the chase going.
        if (animalBehaviour.GoToTarget(5, true, _foundAnimal.transform, true, true, 4) && _otherHorseGotBored) {
            return true;
        }

        return false;
    }

    public override bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        if (_foundAnimal) {
            // The component is fetched again here; the Unity bool test skips this when the partner
            // is null or destroyed.
            _foundAnimal.GetComponentInChildren<IsBeingChasedByHorseAction>().EndedAction -= OtherAnimalGotBored;
        }

        _foundAnimal = null;
        return true;
    }

    public override void FinishWithAction() {
        if (_foundAnimal) {
            _foundAnimal.GetComponentInChildren<IsBeingChasedByHorseAction>().EndedAction -= OtherAnimalGotBored;
        }

        _foundAnimal = null;
    }

    private void OtherAnimalGotBored() {
        _otherHorseGotBored = true;
    }
}
