/*
 * Makes two horses in a horse run rub heads for a random time. CanDoAction caches a partner that
 * is not already doing or waiting for its own rub action, and OnStartAction draws the time and
 * takes both animation controllers. Each DoActions frame walks to a point in front of the partner,
 * holds the partner in place, fires a stop-interaction signal for it, turns both to face each
 * other, then plays the paired animations. The timer only counts down once both stages are done.
 */
using UnityEngine;
using Zenject;

public class RubHeadAgainstOtherHorse : InteractWithOtherHorseAction
{
    [Inject] private readonly SignalBus _signalBus;

    [SerializeField] private Vector2 _timerMinMax = new Vector2(4f, 6f);
    /// <summary>
    /// Distance ahead of the partner where this horse stands; with 3 the goal is 3 units along the
    /// partner's forward vector.
    /// </summary>
    [SerializeField] private float _forwardMod = 3f;
        
    private HorseAnimationController _controller;
    private HorseAnimationController _otherHorseController;
    private float _timer;
    private AnimalInfo _foundAnimal;

    public override bool CanDoAction(AnimalAI animalAi)
    {
        _foundAnimal = FindAnimalToPlayWith(animalAi.AnimalInfo);
        if (_foundAnimal == null)
            return false;

        if (animalAi.AnimalInfo.LocationChecker.Location == null)
            return false;

        if (animalAi.AnimalInfo.LocationChecker.Location.ThisLocation != LocationType.HorseRun)
            return false;

        // Refused while the partner is doing or waiting for its own rub action, so a horse already
        // rubbing is not claimed again.
        if (_foundAnimal.AnimalAI.IsActuallyDoingOrWaitingFor(_foundAnimal.GetComponentInChildren<RubHeadAgainstOtherHorse>()))
            return false;

        return true;
    }

    public override void OnStartAction(AnimalAI animalAi)
    {
        _timer = Random.Range(_timerMinMax.x, _timerMinMax.y);
        _controller = animalAi.Behaviour.Animation as HorseAnimationController;
        // Reads the partner cached by CanDoAction, so that call has to have succeeded just before.
        _otherHorseController = _foundAnimal.AnimalBehaviourController.Animation as HorseAnimationController;
    }

    public override bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (_timer <= 0f)
            return true;

        if (_foundAnimal == null)
            return true;

        if (!animalBehaviour.GoToPoint(1f,
                true, _foundAnimal.transform.position + _foundAnimal.transform.forward * _forwardMod ,
                true, 0f))
            return false;

        // After this horse arrives, the partner is sent to its own position every frame, holding
        // it still.
        _foundAnimal.AnimalBehaviourController.GoToPoint(0f, false,
            _foundAnimal.transform.position, true, 0f);

        // Fired on every frame from arrival on, not once.
        _signalBus.Fire(new StopAnimalInteractionEvent() { AnimalInfo = _foundAnimal });
        
        if (!animalBehaviour.RotateToTarget(_foundAnimal.transform, 0f, 0f))
            return false;

        _foundAnimal.AnimalBehaviourController.RotateToTarget(animalAi.transform,
            0f, 0f);

        _controller.RubHeadHorseThis();
        _otherHorseController.RubHeadHorseOther();
        
        // The remaining time is the upper bound for the random mouth sound.
        animalBehaviour.MakeMouthSoundRandomly(1f, _timer);
        
        // Only reached after both rotations, so approach and turning time do not count toward the
        // rub.
        _timer -= Time.deltaTime;

        return false;
    }

    public override bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        _otherHorseController = null;
        _timer = 0f;
        _foundAnimal = null;
        return true;
    }

    public override void FinishWithAction()
    {
        _otherHorseController = null;
        _timer = 0f;
        _foundAnimal = null;
    }
}
