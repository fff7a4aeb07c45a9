/*
 * Makes a leashed animal sit for a random time and keeps the player inside a square around the
 * spot where it sat, with a half-width of the leash length less a quarter unit. When the timer
 * ends the animal stands, sets TargetToLookAt to the player and sets its impatience state to 1. It
 * defaults to important and not interruptible, with the impatience need type and a medium
 * threshold.
 */
using UnityEngine;
using Zenject;

public class SitDownOnLeashTired : MonoBehaviour, IUsableByAnimal
{
    [Inject] private readonly PlayerInfo _player;
        
    [SerializeField] private Vector2 _boredAfter = new Vector2(5f, 10f);
    /// <summary>
    /// Replaced in OnStartAction from the leash, so this serialized value is overwritten before
    /// DoActions reads it.
    /// </summary>
    [SerializeField] private float _maxPlayerDistance = 4f;

    private Vector3 animalPosition = Vector3.zero;
    private Vector3 _playerPos = Vector3.zero;
    private float _timer;

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public ImpatienceThreshold ImpatienceThreshold { get; set; } = ImpatienceThreshold.Medium;
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; } = true;
    public bool IsImportant { get; set; } = true;
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }

    public bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        // Direct cast, so starting requires the equipment to hold a Leash interactable.
        _maxPlayerDistance = ((Leash) animalAi.AnimalInfo.AnimalEquipment
            .GetInteractableOfType(InteractableTypes.Leash)).MaxLength;
        // A leash MaxLength of 5 gives a half-width of 4.75.
        _maxPlayerDistance -= 0.25f;
        LookAtTarget = LookingAtTarget.Always;
        animalAi.Behaviour.Animation.Sit(true);
        _timer = Random.Range(_boredAfter.x, _boredAfter.y);
        // Anchor taken once; the clamp uses this spot, not where the animal is later.
        animalPosition = animalAi.transform.position;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (_timer <= 0f)
        {
            animalAi.Behaviour.Animation.Sit(false);
            TargetToLookAt = _player.transform;
            animalAi.AnimalInfo.InternalState.SetState(1f, AnimalNeedType.Impatience);
            return true;
        }

        _playerPos = _player.transform.position;
        // Clamped per axis on x and z only, so the limit is a square and height is untouched;
        // anchor x 10, half-width 4.75 and player x 16 give 14.75.
        _playerPos.x = Mathf.Clamp(_playerPos.x, animalPosition.x-_maxPlayerDistance, animalPosition.x+_maxPlayerDistance);
        _playerPos.z = Mathf.Clamp(_playerPos.z, animalPosition.z-_maxPlayerDistance, animalPosition.z+_maxPlayerDistance);
        _player.transform.position = _playerPos;
        
        // The remaining time is the upper bound for the random mouth sound.
        animalAi.Behaviour.MakeMouthSoundRandomly(0f, _timer);
        _timer -= Time.deltaTime;
        return false;
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        animalAi.Behaviour.Animation.Sit(false);
        return true;
    }

    public void FinishWithAction()
    {
    }
}
