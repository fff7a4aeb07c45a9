/*
 * Lets a horse rear up at another horse and then run off. CanDoAction picks a partner in the same
 * location type that has an OtherHorseLaunchingAtMe reaction and is not itself running a
 * HorseLaunchAction. DoActions is a step machine stored in animalAi.ActionIndex. It approaches a
 * point in front of the partner and turns to face it, then plays the launch and queues the
 * partner's reaction. It then waits for the launch animation to end and finally runs to a random
 * point chosen at the start.
 */
using UnityEngine;
using Zenject;

public class HorseLaunchAction : InteractWithOtherHorseAction {
    /// <summary>
    /// Scales the partner's forward vector to place the approach point; at 0 the point is the
    /// partner's own position.
    /// </summary>
    [SerializeField] private float _forwardMod;
    [Inject] readonly SignalBus _signalBus;
    
    private OtherHorseLaunchingAtMe _otherHorseLaunchingAtMe;


    AnimalInfo _foundAnimal;
    HorseAnimationController _controller;
    HorseAnimationController _otherHorseController;
    Vector3 _randomPointToRunTo;

    public override bool CanDoAction(AnimalAI animalAi) {
        _foundAnimal = FindAnimalToPlayWith(animalAi.AnimalInfo);

        if (_foundAnimal == null) {
            return false;
        }

        if (animalAi.AnimalInfo.LocationChecker.Location == null) {
            return false;
        }

        if (animalAi.AnimalInfo.LocationChecker.Location.ThisLocation != _foundAnimal.LocationChecker.Location.ThisLocation) {
            return false;
        }

        var actions = _foundAnimal.gameObject.GetComponentInChildren<OtherHorseLaunchingAtMe>();
        if (actions == null) {
            return false;
        }

        // Rejects a partner that is already doing or waiting for its own launch action.
        if (_foundAnimal.AnimalAI.IsActuallyDoingOrWaitingFor(_foundAnimal.gameObject.GetComponentInChildren<HorseLaunchAction>())) {
            return false;
        }

        return true;
    }

    public override void OnStartAction(AnimalAI animalAi) {
        _otherHorseLaunchingAtMe = _foundAnimal.gameObject.GetComponentInChildren<OtherHorseLaunchingAtMe>();
        // The step counter lives on the AnimalAI and starts at 0 here; BreakAction and
        // FinishWithAction set it back to 0.
        animalAi.ActionIndex = 0;
        Animal = animalAi;
        _controller = animalAi.Behaviour.Animation as HorseAnimationController;
        _otherHorseController = _foundAnimal.AnimalBehaviourController.Animation as HorseAnimationController;
        // Picked once per run at the horse's current height and used in the last step.
        _randomPointToRunTo =
            animalAi.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(animalAi.transform.position.y);
    }

    public override bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        if (_foundAnimal == null) {
            return true;
        }

        switch (animalAi.ActionIndex) {
            case 0:
                //getting to specific point
                if (!animalBehaviour.GoToPoint(1, true, _foundAnimal.transform.position + _foundAnimal.transform.forward * _forwardMod, true)) {
                    return false;
                }
                // These two calls repeat on every tick until this horse has turned to face the
                // partner.
                _foundAnimal.AnimalBehaviourController.GoToPoint(0, false, _foundAnimal.transform.position, true);
                _signalBus.Fire(new StopAnimalInteractionEvent() {AnimalInfo = _foundAnimal});

                if (!animalBehaviour.RotateToTarget(_foundAnimal.transform, 0, 0)) {
                    return false;
                }

                // The partner turns back only after this horse faces it; step 1 runs on the next
                // tick.
                _foundAnimal.AnimalBehaviourController.RotateToTarget(animalAi.transform, 0, 0);

                animalAi.ActionIndex++;
                return false;
            case 1:
                // Runs for one tick only: the launch and the partner's queued reaction start
                // together, then step 2 takes over.
                _controller.LaunchAtHorse();
                //other horse should do a reaction to beign launched at
                _foundAnimal.AnimalAI.AddAction(_otherHorseLaunchingAtMe);
                animalAi.ActionIndex++;

                return false;
            case 2:
                // Holds at this step for as long as the controller reports the launch in progress.
                if (_controller.IsLaunching()) {
                    return false;
                }

                animalAi.ActionIndex++;
                return false;
            case 3:
                if (!animalBehaviour.GoToPoint(1, true, _randomPointToRunTo, true)) {
                    return false;
                }

                return true;
            default:
                return false;
        }
    }

    public override bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        // Uses the Animal stored by OnStartAction, so the action must have started before it is
        // broken or finished.
        Animal.ActionIndex = 0;
        _foundAnimal = null;
        return true;
    }

    public override void FinishWithAction() {
        Animal.ActionIndex = 0;
        _foundAnimal = null;
    }
}
