/*
 * Walks a horse into a vehicle as a polled animal action. Each DoActions call steers the animal to
 * _goToPoint, then turns it toward _innerVanPoint, and once both succeed it disables the
 * NavMeshAgent and schedules WalkIntoVehicle after 0.55 seconds. WalkIntoVehicle tweens the animal
 * along _pathToGo with a forced movement animation, then fires AnimalInVehicleEvent. SetPoint,
 * SetInnerVanPoint and SetPath must all be called before the action runs, and Animal, set by
 * OnStartAction, is read by the tween.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;

public class HorseGoToVehicle : MonoBehaviour, IUsableByAnimal
{
    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public bool CurrentlyUsed { get; set; }
    public Transform TargetToLookAt { get ; set ; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    public ImpatienceThreshold ImpatienceThreshold { get; set; }

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly Logger _logger;

    [SerializeField] private float _walkIntoVehicleTime = 5;

    private Transform _goToPoint;
    private Transform _innerVanPoint;
    private Vector3[] _pathToGo;

    /// <summary>
    /// Stops a second tween from starting if DoActions schedules WalkIntoVehicle more than once.
    /// </summary>
    private bool _isWalking;

    public bool NotInterruptible { get; set; } = true;
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Always;

    public bool IsImportant { get; set; } = true;

    public void SetInnerVanPoint(Transform point)
    {
        _innerVanPoint = point;
    }
    
    public void SetPoint(Transform point)
    {
        _goToPoint = point;
    }

    public void SetPath(Vector3[] point)
    {
        _pathToGo = point;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        // Reset here so a fresh start can run the walk again.
        _isWalking = false;
        _logger.Log(LogType.Log, "Horse Go To Vehicle", this, "Started going to van");
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return true;
    }
    
    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        bool arrivedAtEndPoint = false;
        if(_goToPoint == null) return false;
        // Later steps run only on a call where GoToPoint returns true; arrivedAtEndPoint is not
        // read.
        if(!animalBehaviour.GoToPoint(1, false, _goToPoint.position, out arrivedAtEndPoint)) return false;

        if(!animalBehaviour.RotateToPoint(_innerVanPoint.position)) return false;
        
        // With the agent off, the tween can move the transform without the NavMeshAgent also
        // driving it.
        animalBehaviour.GetAgent().enabled = false;
        Invoke("WalkIntoVehicle", 0.55f);
        // Returns false on every path; entry into the van is reported only through
        // AnimalInVehicleEvent.
        return false;
    }
    
    private void WalkIntoVehicle()
    {
        if(_isWalking) return;
        _isWalking = true;
        
        Sequence walking = DOTween.Sequence();
        Animal.AnimalInfo.AnimalBehaviourController.Animation.ForceMovementAnimation(1);
        // Moves the animal through the _pathToGo waypoints over _walkIntoVehicleTime seconds, 5 by
        // default.
        walking.Append(Animal.transform.DOPath(_pathToGo, _walkIntoVehicleTime));
        walking.OnComplete(() =>
        {
            // Drops the movement animation set to 1 above before announcing arrival.
            Animal.AnimalInfo.AnimalBehaviourController.Animation.ForceMovementAnimation(0);
            SetAnimalInsideVehicle();
        });
    }

    private void SetAnimalInsideVehicle()
    {
        _signalBus.Fire(new AnimalInVehicleEvent(Animal.AnimalInfo));
    }
    
    public void FinishWithAction()
    {
        _logger.Log(LogType.Log, "Horse Go To Vehicle", this, "Finished action with van");
        // Clears the reference set by OnStartAction.
        Animal = null;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }
}
