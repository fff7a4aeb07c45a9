/*
 * Plays a two-second diarrhea episode for an animal. The first tick starts the effect, and a timer
 * then accumulates frame time except while the animal is on a station. Once the timer reaches
 * _maxReleasingTime, a water scat is created and the action reports done. BreakAction runs the
 * same steps as DoActions, so an interruption still waits for the episode to finish.
 */
using DG.Tweening;
using UnityEngine;

public class DiarrheaAction : MonoBehaviour, IUsableByAnimal {
    private float _maxReleasingTime = 2f;
    private float _timer;
    /// <summary>
    /// Guards StartDiarrhea so it fires once per run; only FinishWithAction clears it.
    /// </summary>
    private bool _releasing;

    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public bool IsImportant { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }

    public bool CanDoAction(AnimalAI animalAi) {
        return true;
    }

    public void OnStartAction(AnimalAI animalAi) {
        Animal = animalAi;
        _timer = 0;
    }

    void Releasing() {
        // The timer pauses while the animal is on a station, so only time spent off it counts;
        // with no Animal set it keeps counting.
        if (Animal && Animal.AnimalInfo.Interaction.IsOnSomeStation)
            return;

        _timer += Time.deltaTime;
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        Releasing();

        if (!_releasing) {
            animalAi.Behaviour.StartDiarrhea();
            _releasing = true;
        }

        // At a steady 60 frames per second this takes about 120 ticks.
        if (_timer >= _maxReleasingTime) {
            animalAi.Behaviour.CreateWaterScat();
            return true;
        }

        return false;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        Releasing();

        if (!_releasing) {
            animalAi.Behaviour.StartDiarrhea();
            _releasing = true;
        }

        if (_timer >= _maxReleasingTime) {
            animalAi.Behaviour.CreateWaterScat();
            return true;
        }

        return false;
    }

    public void FinishWithAction() {
        Animal = null;
        _timer = 0;
        _releasing = false;
    }

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool NotInterruptible { get; set; } = true;
}
