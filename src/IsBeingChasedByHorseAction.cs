/*
 * Makes an animal flee from a chasing horse for a random time by running between random points
 * inside its current location. CanDoAction needs ChasingHorse set and a healthy animal;
 * OnStartAction stores the animal, draws the running time and picks the first point. Each
 * DoActions frame spends time and steers toward the point; once it is reached, the animal waits
 * out a short cool-down before a new point is drawn. EndedAction is raised from the timed end of
 * DoActions, from BreakAction and from FinishWithAction.
 */
using UnityEngine;

public class IsBeingChasedByHorseAction : MonoBehaviour, IUsableByAnimal
{
    /// <summary>
    /// Assigned from outside; while it is null the action is refused.
    /// </summary>
    public AnimalInfo ChasingHorse;
    
    /// <summary>
    /// Running time range in seconds, x the minimum and y the maximum.
    /// </summary>
    [SerializeField] private Vector2 _minMaxActionTime;
    private Vector3 _currentTarget = Vector3.zero;
    
    private float _runningTimer;
    /// <summary>
    /// Seconds to stay at a reached point before another is chosen; set back to 3 each time a new
    /// point is picked.
    /// </summary>
    private float _coolDownTimer = 3f;

    public event System.Action EndedAction;

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; } = false;
    public bool IsImportant { get; set; } = false;
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }

    public bool CanDoAction(AnimalAI animalAi)
    {
        if (ChasingHorse == null)
            return false;
        if (animalAi.IsSick())
            return false;
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        _runningTimer = Random.Range(_minMaxActionTime.x, _minMaxActionTime.y);
        _currentTarget = GetRandomPoint();
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (_runningTimer >= 0f)
        {
            _runningTimer -= Time.deltaTime;
            HandleRunning(animalBehaviour);
            return false;
        }
    
        EndedAction?.Invoke();
        return true;
    }

    private void HandleRunning(AnimalBehaviourController animalBehaviourController)
    {
        if (animalBehaviourController.GoToPoint(animalBehaviourController.SafeDistance,
                true, _currentTarget,
                false, 6.3f))
        {
            // The cool-down only ticks on frames where GoToPoint returns true, so waiting starts
            // once the point is reached.
            _coolDownTimer -= Time.deltaTime;
            if (_coolDownTimer >= 0f)
                return;
        
            _currentTarget = GetRandomPoint();
            _coolDownTimer = 3f;
        }
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Replaces the flee point with the animal's own position, so the stored target no longer
        // leads away.
        _currentTarget = animalAi.transform.position;
        EndedAction?.Invoke();
        return true;
    }

    public void FinishWithAction()
    {
        _currentTarget = Vector3.zero;
        EndedAction?.Invoke();
    }

    private Vector3 GetRandomPoint()
    {
        // Depends on Animal, which OnStartAction sets before the first call.
        return Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(Animal.transform.position.y);
    }
}
