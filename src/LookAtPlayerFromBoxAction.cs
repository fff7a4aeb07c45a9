/*
 * Makes an animal in a horse box walk to a spot beside the box door, sit, and watch the player for
 * a random time. CanDoAction must run first, because it picks the door and stores the inside and
 * outside points that DoActions uses. OnStartAction resets the step and records the animal.
 * DoActions steps through walk-and-face, sit-and-wait and done. FinishWithAction clears the
 * points, the animal and the door.
 */
using UnityEngine;
using Zenject;

public class LookAtPlayerFromBoxAction : MonoBehaviour, IUsableByAnimal
{
    [Inject]
    private PlayerHandle _player;

    [SerializeField]
    private Vector2 _waitBounds;

    /// <summary>
    /// Step of the DoActions sequence: 0 walks and faces the door, 1 sits and waits, 2 is finished.
    /// </summary>
    private int _actionIndex = 0;
    private float _waitTimer;
    private Door _boxDoor;

    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; }
    public bool IsImportant { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }

    public ImpatienceThreshold ImpatienceThreshold { get; set; }

    public void OnStartAction(AnimalAI animalAi)
    {
        _actionIndex = 0;
        Animal = animalAi;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // The action ends at once if location data is missing, the location is not HorseBox, or
        // CanDoAction picked no door.
        if (Animal.AnimalInfo.LocationChecker == null)
        {
            return true;
        }

        if (Animal.AnimalInfo.LocationChecker.Location == null)
        {
            return true;
        }

        if (Animal.AnimalInfo.LocationChecker.Location.ThisLocation != LocationType.HorseBox)
        {
            return true;
        }

        if (_boxDoor == null)
        {
            return true;
        }

        switch (_actionIndex)
        {
            case 0:
                // GoToPoint and then RotateToPoint are retried each frame until each reports true.
                // Only then is the wait drawn between _waitBounds.x and _waitBounds.y and the step
                // advanced.
                if (!(animalBehaviour.GoToPoint(0.45f, false, _insidePos, true, 0f)))
                {
                    return false;
                }
                if (!(animalBehaviour.RotateToPoint(_outsidePos)))
                {
                    return false;
                }
                _waitTimer = Random.Range(_waitBounds.x, _waitBounds.y);
                _actionIndex++;

                break;
            case 1:
                // Every frame the move target is pinned to the animal's own position and Sit is
                // re-issued, so it stays seated while the timer counts down by frame time.
                animalBehaviour.ForceMoveToPoint(animalBehaviour.Animal.transform.position);
                animalBehaviour.Sit(true);
                LookAtTarget = LookingAtTarget.Always;
                TargetToLookAt = _player.transform;
                
                if (_waitTimer > 0f)
                {
                    _waitTimer -= Time.deltaTime;
                }
                else
                {
                    _actionIndex++;
                }
                break;
            case 2:
                return true;

            default:
                return false;
        }    

        return false;
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        _waitTimer = 0;
        Animal = null;
        _insidePos = Vector3.zero;
        _outsidePos = Vector3.zero;
        return true;
    }

    public void FinishWithAction()
    {
        _boxDoor = null;
        _insidePos = Vector3.zero;
        _outsidePos = Vector3.zero;
        _waitTimer = 0;
        Animal = null;
    } 
    
    Vector3 _insidePos = Vector3.zero;
    Vector3 _outsidePos = Vector3.zero;

    public bool CanDoAction(AnimalAI animalAi)
    {
        if (animalAi.AnimalInfo.LocationChecker.Location == null)
        {
            return false;
        }

        if (animalAi.AnimalInfo.LocationChecker.Location.ThisLocation != LocationType.HorseBox)
        {
            return false;
        }

        if (animalAi.AnimalInfo.AnimalCageInfo.MyCage == null)
        {
            return false;
        }

        // The cage's location must match the player's location.
        if (animalAi.AnimalInfo.AnimalCageInfo.MyCage.Info.LocationChecker.Location != _player.Info.LocationChecker.Location)
        {
            return false;
        }

        // The door comes from the cage's door manager first and, failing that, from the location's
        // building doors. With neither, the action is refused.
        _boxDoor = animalAi.AnimalInfo.AnimalCageInfo.MyCage.DoorManager.GetRandomDoorFor(animalAi.Behaviour.GetAgent());

        if (_boxDoor == null)
        {
            _boxDoor = animalAi.AnimalInfo.LocationChecker.Location.DoorBuildingManager.GetRandomDoorFor(animalAi.Behaviour.GetAgent());
        }

        if (_boxDoor == null)
        {
            return false;
        }

        _insidePos = _boxDoor.GetCloserDoorPoint(animalAi.transform.position, animalAi.Behaviour.GetAgent());

        _outsidePos = _boxDoor.GetFurtherDoorPoint(animalAi.transform.position, animalAi.Behaviour.GetAgent());

        // Both door points are shifted 1.5 units sideways along the outside-to-inside direction
        // turned 90 degrees about the vertical axis. For example, inside (0,0,2) and outside
        // (0,0,0) give direction (0,0,1), which turns to (1,0,0) and scales to (1.5,0,0). The
        // points then become (1.5,0,2) and (1.5,0,0).
        var diff = _insidePos - _outsidePos;
        diff = diff.normalized;
        diff = Quaternion.Euler(0f, 90f, 0f) * diff;
        diff *= 1.5f;

        _insidePos += diff;
        _outsidePos += diff;

        return true;
    }
}
