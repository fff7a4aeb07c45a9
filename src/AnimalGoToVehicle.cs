/*
 * Walks an animal to the van's entry point, turns it toward the van, plays the enter-car animation
 * and jumps it onto the seat, then fires AnimalInVehicleEvent so Adoption can finish the handoff.
 * Adoption calls SetPoint and SetFlyPoint before handing the action over. The animal AI then calls
 * OnStartAction and DoActions. FinishWithAction clears the animal and the jump flag so the same
 * component serves the next adoption.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;
public class AnimalGoToVehicle : MonoBehaviour, IUsableByAnimal
{
    public ImpatienceThreshold ImpatienceThreshold { get; set; }

    public bool UnableToUse { get; set; }

    public AnimalAI Animal { get; set; }

    public bool CurrentlyUsed { get; set; }

    public Transform TargetToLookAt { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool NotInterruptible { get; set; } = true;
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Always;
    public bool IsImportant { get; set; } = true;

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly Logger _logger;


    /// <summary>
    /// Seconds after which walking or turning is cut short and the jump starts anyway.
    /// </summary>
    private float _timeToWait = 10f;

    private Transform _goToPoint;

    private Vector3 _flyToPoint;

    /// <summary>
    /// Set once the jump is scheduled, so DoActions stops moving the animal and never schedules the
    /// jump twice in one use.
    /// </summary>
    bool animalJumpingInToVehicle = false;

    private float _timer = 0f;

    public void SetPoint(Transform point)
    {
        _goToPoint = point;
    }
    public void SetFlyPoint(Vector3 point)
    {
        _flyToPoint = point;
    }
    public bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }

    /// <summary>
    /// Resets the timer and the jump flag so each use starts fresh, and keeps the AI for the
    /// delayed calls.
    /// </summary>
    public void OnStartAction(AnimalAI animalAi)
    {
        _timer = 0;
        animalJumpingInToVehicle = false;
        Animal = animalAi;

        string messageTemp = "Animal started going to Van";
        if (Animal.AnimalInfo != null)
        {
            messageTemp += $" (Animal: {Animal.AnimalInfo.Type} named \"{Animal.AnimalInfo.Name}\")";
        }

        _logger.Log(LogType.Log, "Animal Go To Vehicle", this, 
            $"{messageTemp}");
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return true;
    }

    /// <summary>
    /// Each call adds deltaTime to the timer. The animal walks toward the entry point until within
    /// 0.2 or until ten seconds pass. It then turns toward a point five units along the entry
    /// point's negative right axis, until it faces it or time is up. Next the agent is disabled,
    /// the jump runs 0.4 seconds later and the event 2 seconds later. Every path returns false.
    /// </summary>
    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        var rotate = false;
        _timer += Time.deltaTime;

        if (_goToPoint == null)
            return false;

        if (!animalJumpingInToVehicle)
        {
            if ((animalBehaviour.GoToPoint(0.2f, false, _goToPoint.position, out rotate, true) || _timer >= _timeToWait))
            {
                if (!animalJumpingInToVehicle)
                {
                    if (animalBehaviour.RotateToPoint(_goToPoint.position + (-_goToPoint.transform.right * 5)) || _timer >= _timeToWait)
                    {
                        animalJumpingInToVehicle = true;
                        animalBehaviour.EnterCarAnimation();
                        animalBehaviour.GetAgent().enabled = false;
                        Invoke("JumpIntoVehicle", 0.4f);
                        Invoke("SetAnimalInsideVehicle", 2f);
                    }
                }
            }
        }

            return false;
    }

    /// <summary>
    /// Faces the van again and tweens one jump to the seat, with jump power 0.3 and a duration of
    /// half a second.
    /// </summary>
    private void JumpIntoVehicle()
    {
        Animal.Behaviour.RotateToPoint(_goToPoint.position + (-_goToPoint.transform.right * 5));
        Animal.transform.DOJump(_flyToPoint,
                                                      0.3f,
                                                     1,
                                                     0.5f);
    }

    private void SetAnimalInsideVehicle()
    {

        _signalBus.Fire(new AnimalInVehicleEvent(Animal.AnimalInfo));
    }

    /// <summary>
    /// Logs only when an animal is set, then clears the jump flag and the animal reference.
    /// </summary>
    public void FinishWithAction()
    {
        string messageTemp = "Finished action with Van";
        if (Animal != null)
        {
            if (Animal.AnimalInfo != null)
            {
                messageTemp += $" (Animal: {Animal.AnimalInfo.Type} named \"{Animal.AnimalInfo.Name}\")";
            }

            _logger.Log(LogType.Log, "Animal Go To Vehicle", this, 
                $"{messageTemp}");
        }
        
        animalJumpingInToVehicle = false;
        Animal = null;
    }

}
