/*
 * Turns an animal toward the player every frame for a random whole number of seconds, stopping
 * early once the player is more than 2 units from this object.
 */
using UnityEngine;
using Zenject;

public class LookTowardPlayer : MonoBehaviour, IUsableByAnimal
{
    [Inject]
    private PlayerHandle _player;

    private float _timing;
    private float _maxTime;

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;

    public ImpatienceThreshold ImpatienceThreshold { get; set; }

    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Always;

    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Rotation is requested before the end checks, so the animal still turns on the frame the
        // action finishes.
        animalBehaviour.RotateToTarget(_player.transform);

        if (_timing >= _maxTime)
        {
            return true;
        }

        // Distance is measured from this component's object, not from the animal.
        if (Vector3.Distance(transform.position, _player.transform.position) > 2f)
        {
            return true;
        }

        _timing += Time.deltaTime;

        return false;
    }

    public void FinishWithAction()
    {
        _timing = 0;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;

        _timing = 0;

        // The int overload of Random.Range excludes its upper bound, so the look lasts 3, 4 or 5
        // seconds.
        _maxTime = Random.Range(3, 6);

        TargetToLookAt = _player.transform;
    }
}
