/*
 * Queues animals arriving for the shelter and runs one take-in at a time with an Animator.
 * PassAnimalToTakeInEvent adds accepted records. On each frame, when nothing blocks it, the head
 * record goes to the van's carrier and the Start trigger plays. Once the vehicle has come, DriveIn
 * fires when the main shelter's gate is open. VehicleArrived, StartVehicleAnimation, GoAway and
 * Finished move the run along, and Finished resets the flags for the next record; the head record
 * is dequeued only when AnimalTakenIn fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using ModestTree;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

public class TakeInController : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly AdoptionManager _adoption;
    [Inject] private readonly ExpandSystemController _expandSystem;

    /// <summary>
    /// Types this controller accepts; a Horse entry also stops GoAway from closing the gate.
    /// </summary>
    [SerializeField] private List<AnimalType> _typesToTake = new List<AnimalType>();
    [SerializeField] private Van _van;

    private readonly string _startAnim = "Start";
    private readonly string _driveIn = "DriveIn";
    private readonly string _goAway = "GoAway";
    private Animator _animator;

    /// <summary>
    /// Flags of the current run, all cleared by Finished: started, driving in, vehicle came and
    /// leaving.
    /// </summary>
    private bool _duringTakeIn;
    private bool _drivingIn;
    private bool _vehicleCame;
    private bool _goingAway;

    /// <summary>
    /// The head record stays queued during its take-in and is removed only on AnimalTakenIn.
    /// </summary>
    private Queue<AnimalToTakeInfo> _animalsToTakeIn = new Queue<AnimalToTakeInfo>();

    public bool DuringTakeIn => _duringTakeIn;
    public Queue<AnimalToTakeInfo> AnimalsToTakeIn => _animalsToTakeIn;
    public List<AnimalType> TypesToTake => _typesToTake;

    private void OnEnable()
    {
        _signalBus.Subscribe<PassAnimalToTakeInEvent>(AddAnimalToTake);
        _signalBus.Subscribe<PassActionEvent>(DequeueAnimal);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassAnimalToTakeInEvent>(AddAnimalToTake);
        _signalBus.Unsubscribe<PassActionEvent>(DequeueAnimal);
    }

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    void Update()
    {
        // Within a frame, a new run can start before the gate check runs.
        StartTakeInProcess();
        WaitForGateOpened();
    }

    public void CloseGate()
    {
        _signalBus.Fire(new ToggleGateEvent(true));
    }

    void StartTakeInProcess()
    {
        if (_animalsToTakeIn.Count == 0)
        {
            return;
        }

        // Waits while an adoption is under way or the adoption manager reports a take-in.
        if (_adoption.DuringAdoption())
        {
            return;
        }

        if (_adoption.DuringTakeIn())
        {
            return;
        }

        // A null head is dropped and the next record is tried at once, recursing until the head is
        // non-null or the queue is empty.
        if (_animalsToTakeIn.Peek() == null)
        {
            Debug.LogException(new Exception($"First animal to take in to the shelter is null. Trying to get another one from the list, to allow player playing along"));
            _animalsToTakeIn.Dequeue();
            StartTakeInProcess();
            return;
        }

        _duringTakeIn = true;
        
        // A pending GoAway trigger from the last run is cleared before Start is set.
        _animator.ResetTrigger(_goAway);

        _animator.SetTrigger(_startAnim);
        _van.CreateCarrierAnimal(_animalsToTakeIn.Peek());
        // The carrier stays locked until StartVehicleAnimation unlocks it.
        _van.Carrier.ToggleLock(true);
    }

    void WaitForGateOpened()
    {
        if (!_duringTakeIn)
        {
            return;
        }

        if (_drivingIn)
        {
            return;
        }

        if (!_vehicleCame)
        {
            return;
        }

        // While the gate is shut, both triggers are reset every frame until it opens. Once it is
        // open, DriveIn is set only once, because _drivingIn then stops these checks.
        if (_expandSystem.GetExpandArea(ShelterName.Main).Gate.IsOpened())
        {
            _drivingIn = true;
        
            _animator.ResetTrigger(_goAway);
            _animator.SetTrigger(_driveIn);
        }
        else
        {
            _animator.ResetTrigger(_goAway);
            _animator.ResetTrigger(_driveIn);
        }
    }
    

    /// <summary>
    /// _goingAway is set only while a take-in is running, so later calls do nothing until Finished
    /// resets it.
    /// </summary>
    public void GoAway()
    {
        if (_goingAway)
        {
            return;
        }

        if (!_duringTakeIn)
        {
            return;
        }

        _goingAway = true;

        _animator.SetTrigger(_goAway);

        // The gate is closed on leaving unless this controller takes horses.
        if (!_typesToTake.Contains(AnimalType.Horse))
        {
            CloseGate();    
        }
    }

    void AddAnimalToTake(PassAnimalToTakeInEvent myEvent)
    {
        if (myEvent.AnimalToTake == null)
        {
            return;
        }

        // Enum.Parse throws for a Type name not in the enum. Records of other types are ignored,
        // and duplicates found by Contains are logged and skipped.
        if (!_typesToTake.Contains((AnimalType)System.Enum.Parse(typeof(AnimalType), myEvent.AnimalToTake.Type)))
        {
            return;
        }

        if (_animalsToTakeIn.Contains(myEvent.AnimalToTake))
        {
            Debug.LogException(new Exception("Trying to double animal in taking animal to the shelter list"));
            return;
        }

        _animalsToTakeIn.Enqueue(myEvent.AnimalToTake);
    }

    public void SetVehicleCame()
    {
        _vehicleCame = true;
    }

    /// <summary>
    /// Marks arrival, schedules the van's horn and fires ToggleGateEvent(false);
    /// VehicleArrivedNoGate does the same without the gate event.
    /// </summary>
    public void VehicleArrived()
    {
        _vehicleCame = true;
        
        _van.StartHornInAWhile();

        _signalBus.Fire(new ToggleGateEvent(false));
    }

    public void VehicleArrivedNoGate()
    {
        _vehicleCame = true;
        
        _van.StartHornInAWhile();
    }

    public void StartVehicleAnimation()
    {
        // Order: the van's arrival hook, its animation, then unlocking the carrier, then
        // VanWithAnimalCame.
        _van.OnArrived();
        
        _van.StartAnimation();
        _van.Carrier.ToggleLock(false);

        _signalBus.Fire(new PassActionEvent { Action = PlayerAction.VanWithAnimalCame });
    }

    /// <summary>
    /// Resets all four flags; a waiting record starts the next run at once instead of waiting for
    /// Update.
    /// </summary>
    public void Finished()
    {
        _vehicleCame = false;
        _drivingIn = false;
        _duringTakeIn = false;
        _goingAway = false;

        if (AnimalsToTakeIn.Count > 0)
        {
            StartTakeInProcess();
        }
    }

    void DequeueAnimal(PassActionEvent actionEvent)
    {
        if (actionEvent.Action != PlayerAction.AnimalTakenIn)
        {
            return;
        }

        if (AnimalsToTakeIn.IsEmpty())
        {
            return;
        }
            
        // Any AnimalTakenIn event removes the head record, so the animal just taken out must be
        // the head's.
        _animalsToTakeIn.Dequeue();
    }

    public void DestroyCarrier()
    {
        Debug.Log("Destroyed carrier");
        _van.DestroyCarrier();
    }

    [Conditional("UNITY_EDITOR")]
    void ChangeAnimatorSpeed()
    {
    }
}
