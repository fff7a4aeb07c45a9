/*
 * Runs the adoption handoff for the animal types in _animalTypes. Humans arriving by signal are
 * queued, and while the AdoptionManager is idle the head of the queue causes a van to be spawned
 * at _vehiclePoint and animated in. After Arrived opens the gate, the player brings that human's
 * animal on a leash, without a leash, or as a cat, and an AnimalGoToVehicle or HorseGoToVehicle
 * action moves it to the van. The animal's AnimalInVehicleEvent dequeues the human and starts the
 * departure, and Gone tears the van down. _vehicle carries the human, animal and van between these
 * steps.
 */
using DG.Tweening;
using ModestTree;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

/// <summary>
/// Expects an Animator on the same GameObject, read in Awake, and a trigger collider so the
/// player's presence near the van can be tracked.
/// </summary>
public class Adoption : MonoBehaviour
{
    /// <summary>
    /// Animal types this instance serves; every signal handler ignores humans and animals whose
    /// type is not in this list.
    /// </summary>
    [SerializeField]
    private List<AnimalType> _animalTypes = new List<AnimalType>();

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly MyAnimalsDataBase _myAnimalsDataBase;


    [Inject]
    private readonly SaveLoadGameManager _saveLoadGameManager;

    [Inject]
    private readonly PlayerHandle _playerHandle;

    [Inject]
    private readonly AdoptionManager _takeInControl;

    [Inject]
    private readonly Logger _logger;

    [SerializeField]
    private Transform _vehiclePoint = null;

    [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("_action")]
    private AnimalGoToVehicle _passAnimalAction = null;

    [SerializeField]
    private HorseGoToVehicle _passHorseAction = null;

    [SerializeField]
    private GameObject _van = null;

    /// <summary>
    /// Animator trigger names: _startDriving brings the van in from StartDriving, and _driveAway
    /// sends it off from Go.
    /// </summary>
    private readonly string _startDriving = "Start";

    private readonly string _driveAway = "Drive away";

    private Animator _vehicleAnim = null;

    /// <summary>
    /// Current adoption, null while no van is out. StartDriving creates it, its Animal is filled
    /// only once the matching animal is handed over, and Gone or LoadGame clear it.
    /// </summary>
    private Veh _vehicle = null;

    /// <summary>
    /// Humans waiting to adopt, with the head being the one served. The head is dequeued only in
    /// AnimalInCar, so that human stays at the head while their van is out.
    /// </summary>
    private Queue<Human> _humans = new Queue<Human>();

    /// <summary>
    /// True from the moment ProcessHuman schedules a van until Gone or LoadGame; exposed through
    /// DuringAdoption.
    /// </summary>
    private bool _duringAdoption = false;

    /// <summary>
    /// Kept current by the trigger callbacks; Go keeps waiting while it is true.
    /// </summary>
    private bool _playerIsNear = false;

    /// <summary>
    /// Type of the animal placed in the van, saved in AnimalInCar so Gone can report DogCarIn or
    /// CatCarIn after _vehicle is cleared; None means there is nothing to report.
    /// </summary>
    private AnimalType _lastAnimalType = AnimalType.None;

    #region Unity methods

    /// <summary>
    /// Each subscription has a matching Unsubscribe in OnDisable, so a disabled object receives
    /// none of these signals.
    /// </summary>
    private void OnEnable()
    {
        _signalBus.Subscribe<PassDogToHumanEvent >(PassDog);

        _signalBus.Subscribe<PassAnimalToHumanWithoutLeashEvent>(PassDogWithoutLeash);

        _signalBus.Subscribe<PassCatToHumanEvent >(PassCat);

        _signalBus.Subscribe<SecondLoadGameEvent >(LoadGame);

        _signalBus.Subscribe<PassHumanWaitingToArriveEvent>(AddHuman);

        _signalBus.Subscribe<AnimalInVehicleEvent>(AnimalInCar);

    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassDogToHumanEvent>(PassDog);

        _signalBus.Unsubscribe<PassAnimalToHumanWithoutLeashEvent>(PassDogWithoutLeash);

        _signalBus.Unsubscribe<PassCatToHumanEvent>(PassCat);

        _signalBus.Unsubscribe<PassHumanWaitingToArriveEvent>(AddHuman);

        _signalBus.Unsubscribe<AnimalInVehicleEvent>(AnimalInCar);

        _signalBus.Unsubscribe<SecondLoadGameEvent >(LoadGame);

    }

    private void Awake()
    {
        _vehicleAnim = GetComponent<Animator>();
    }

    private void Update()
    {
        ProcessHuman();
    }

    /// <summary>
    /// Only a collider tagged Player changes _playerIsNear; any other collider is ignored.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
            _playerIsNear = true;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
            _playerIsNear = false;
    }

    public bool DuringAdoption { get => _duringAdoption; }

    #endregion

    #region Actions

    /// <summary>
    /// Returns the queue object itself, so changes made through it affect which human is served
    /// next.
    /// </summary>
    public Queue<Human> Humans { get => _humans;}
    public List<AnimalType> AnimalTypes { get => _animalTypes; }

    /// <summary>
    /// Handles SecondLoadGameEvent by abandoning any adoption in progress. Pending timed calls are
    /// cancelled first, so none of them runs against the van destroyed below, and then both animal
    /// actions are finished. The waiting queue is left as it is.
    /// </summary>
    private void LoadGame()
    {
        CancelInvoke("StartDriving");
        CancelInvoke("OnGateOpened");
        CancelInvoke("Go");
        CancelInvoke("TryAddActionToanimal");
        CancelInvoke("TryAddActionToHorse");
        _duringAdoption = false;

        if (_vehicle != null)
        {
            Destroy(_vehicle.Vehicle.gameObject);
        }

        _vehicle = null;

        if (_passAnimalAction)
        {
            _passAnimalAction.FinishWithAction();
        }

        if (_passHorseAction)
        {
            _passHorseAction.FinishWithAction();
        }

        // Turning the Animator off and on drops its current state, so the van animation starts
        // again from its default state.
        _vehicleAnim.enabled = false;
        _vehicleAnim.enabled = true;
    }

    /// <summary>
    /// Rebuilds the queue from saved data, matching each saved human to an owned animal by key. A
    /// human whose animal is no longer in the database is skipped rather than queued with a null
    /// animal.
    /// </summary>
    private void LoadProcess()
    {
        foreach (var human in _saveLoadGameManager.SaveData.HumanWhileAdoptingSave)
        {
            AnimalInfo readyAnimal = null;
            foreach (var animal in _myAnimalsDataBase.GetAnimals())
            {
                if (animal.AnimalInfo.Key == human.AnimalsKey)
                {
                    readyAnimal = animal.AnimalInfo;
                    break;
                }
            }

            if (readyAnimal == null)
            {
                continue;
            }

            var tempHuman = human.ToHuman;
            tempHuman.Animal = readyAnimal;
            _humans.Enqueue(tempHuman);
        }
    }

    /// <summary>
    /// Queues an arriving human. It ignores one already in the queue (checked with Contains) and
    /// one wanting a type this instance does not serve.
    /// </summary>
    private void AddHuman(PassHumanWaitingToArriveEvent human)
    {
        if (_humans.Contains(human.Human))
            return;

        if (!_animalTypes.Contains(human.Human.AnimalType))
            return;

        _logger.Log(LogType.Log, nameof(Adoption), this, 
            $"Human named \"{TranslationKeys.GetHumanFullNameTranslation(human.Human)} ADDED (matched with an animal for adoption).");

        _humans.Enqueue(human.Human);
    }

    /// <summary>
    /// Called every frame from Update. It does nothing while the AdoptionManager reports an
    /// adoption or take-in, or while the queue is empty. Otherwise it reads the head without
    /// removing it and schedules StartDriving three seconds later.
    /// </summary>
    private void ProcessHuman()
    {
        if (_takeInControl.DuringAdoption())
        {
            return;
        }

        if (_takeInControl.DuringTakeIn())
        {
            return;
        }

        if (_humans.Count == 0)
            return;

        Human human = _humans.Peek();

        // A head with no animal, or whose animal object has been destroyed (caught by Unity's
        // Equals(null)), is discarded and the next head is tried by recursion. For example, three
        // such humans in a row are all removed in one frame.
        if (human == null || human.Animal == null || human.Animal.Equals(null))
        {
            _humans.Dequeue();
            ProcessHuman();
            return;
        }

        // A head of a type this instance does not serve stops processing here; it is neither
        // removed nor given a van.
        if (!_animalTypes.Contains(human.AnimalType))
            return;

        _duringAdoption = true;
        Invoke("StartDriving", 3);
    }

    /// <summary>
    /// Reports whether any queued human is waiting for this exact AnimalInfo instance, comparing
    /// references over a snapshot taken with ToArray. An empty queue returns false without logging.
    /// </summary>
    public bool CheckIfAnimalisDuringAdoption(AnimalInfo animal)
    {
        if (_humans.Count == 0)
        {
            return false;
        }
        var humans = _humans.ToArray();

        for (int i = 0; i < _humans.Count; i++)
        {
            if (humans[i].Animal == animal)
            {
                _logger.Log(LogType.Log, nameof(Adoption), this, 
                    $"{animal.Type} named \"{animal.Name}\" is during adoption.");

                return true;
            }
        }

        _logger.Log(LogType.Log, nameof(Adoption), this, 
            $"{animal.Type} named \"{animal.Name}\" is not during adoption.");

        return false;
    }

    /// <summary>
    /// Runs three seconds after ProcessHuman and rechecks the head, since the queue may have
    /// changed in the meantime. It then spawns the van prefab as a child of _vehiclePoint and pairs
    /// it with the head human.
    /// </summary>
    private void StartDriving()
    {
        if (_humans.IsEmpty()) return;
        if (!_animalTypes.Contains(_humans.Peek().AnimalType))  return;
        var van = _van;
        _vehicle = new Veh()
        {
            Vehicle = Instantiate(van, _vehiclePoint).GetComponent<Vehicle>(),
            Human = _humans.Peek(),
        };

        if(_vehicle.Animal != null)
        {
            _logger.Log(LogType.Log, nameof(Adoption), this, 
                $"{TranslationKeys.GetHumanFullNameTranslation(_humans.Peek())} started driving for {_vehicle.Animal.Type} named \"{_vehicle.Animal.Name}\"");
        }

        
        _vehicle.Vehicle.InitializeAdoptionSystem(this);
        // The van is configured while inactive. Its local position and rotation are reset so it
        // starts at _vehiclePoint, and it is shown only after the Start trigger is set.
        _vehicle.Vehicle.gameObject.SetActive(false);
        _vehicle.Vehicle.gameObject.transform.localPosition = Vector3.zero;
        _vehicle.Vehicle.gameObject.transform.localRotation = new Quaternion(0, 0, 0, 0);
        // Dogs get focus on the car itself; every other type uses the carrier, which is chosen by
        // the animal's type.
        if (_vehicle.Human.Animal.Type == AnimalType.Dog)
        {
            _vehicle.Vehicle.AllowToFocusCar();
        }
        else
        {
            _vehicle.Vehicle.AllowToFocusCarrier(_vehicle.Human.Animal.Type);
        }

        _vehicleAnim.SetTrigger(_startDriving);

        _vehicle.Vehicle.gameObject.SetActive(true);
    }
    /// <summary>
    /// Public entry called when the van has reached its stop. It sends a beep and an arrival notice
    /// naming the human and the animal they want, then opens the gate for every type except horses.
    /// After 2.3 seconds, OnGateOpened lets the van start checking.
    /// </summary>
    public void Arrived()
    {
        TranslationParameter human = new TranslationParameter(
            TranslationKeys.NameKey,
            TranslationKeys.GetHumanFullNameTranslation(_vehicle.Human)
            );
                
        TranslationParameter animalType = new TranslationParameter(
            TranslationKeys.AnimalTypeKey,
            TranslationKeys.GetAnimalTypeTranslation(_vehicle.Human.Animal.Type)
            );
                
        TranslationParameter animalName = new TranslationParameter(
            TranslationKeys.AnimalNameKey, 
            TranslationKeys.GetAnimalName(_vehicle.Human.Animal)
            );

        _signalBus.Fire(
            new SendNotificationEvent(TranslationKeys.Beep)
            );

        _signalBus.Fire(new SendNotificationEvent(
                TranslationKeys.VehicleArrived,
                human, 
                animalType, 
                animalName
                ));

        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.VehicleArrive});

        if (_vehicle.Human.Animal.Type != AnimalType.Horse )
        {
            OpenGate();
        }

        Invoke("OnGateOpened", 2.3f);
    }
    private void OnGateOpened()
    {
        _vehicle.Vehicle.EnableChecking();
    }

    #region Conecting Animal
    /// <summary>
    /// Handles a leashed animal given to the waiting human. The checks run in order: the leash
    /// holds an animal, its type is served, and a van is out. Offering an animal other than the one
    /// wanted only sends a WrongAnimalWaitingFor notice.
    /// </summary>
    private void PassDog(PassDogToHumanEvent leash)
    {
        if (!leash.Leash.GetAnimal())
            return;

        if (!_animalTypes.Contains(leash.Leash.GetAnimal().Type))
            return;

        if (_vehicle == null)
            return;

        if (leash.Leash.GetAnimal() != _vehicle.Human.Animal)
        {
            TranslationParameter human = new TranslationParameter(
                TranslationKeys.NameKey,
                TranslationKeys.GetHumanFullNameTranslation(_vehicle.Human)
                );
            TranslationParameter animalType = new TranslationParameter(
                TranslationKeys.AnimalTypeKey,
                TranslationKeys.GetAnimalTypeTranslation(_vehicle.Human.Animal.Type)
                );
            TranslationParameter animalName = new TranslationParameter(
                TranslationKeys.AnimalNameKey, 
                TranslationKeys.GetAnimalName(_vehicle.Human.Animal)
                );
            _signalBus.Fire(new SendNotificationEvent(
                TranslationKeys.WrongAnimalWaitingFor,
                human, 
                animalType, 
                animalName
                ));

            return;
        }
        
        // The animal is recorded and unleashed. The go-to-vehicle action is then pointed at the
        // van's entry and seat before it is handed over, because DoActions does nothing without
        // its point.
        _vehicle.Animal = leash.Leash.GetAnimal();
        leash.Leash.UnBind(true);

        _passAnimalAction.SetPoint(_vehicle.Vehicle.EnterPoint);
        _passAnimalAction.SetFlyPoint(_vehicle.Vehicle.SitPoint.position);

        _signalBus.Fire(new StopAnimalInteractionEvent() { AnimalInfo = _vehicle.Animal});
        _signalBus.Fire(new AddAnimalActionEvent() { AnimalInfo = _vehicle.Animal, Action = _passAnimalAction});
        // Closing the gate stays blocked until AnimalInCar lifts the block once the animal is
        // inside.
        _signalBus.Fire(new BlockCloseGateEvent() { Blocked = true});
        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.StartPuttingAnimalInTheCarDog});
    }
    
    /// <summary>
    /// Runs the same checks as PassDog for an animal brought without a leash. If the player holds
    /// anything other than a leash, it must be dropped first; if the drop fails, the handover stops
    /// here.
    /// </summary>
    private void PassDogWithoutLeash(PassAnimalToHumanWithoutLeashEvent myEvent)
    {
        if(!_animalTypes.Contains(myEvent.AnimalInfo.Type))
            return;

        if (_vehicle == null)
            return;

        if (myEvent.AnimalInfo != _vehicle.Human.Animal)
        {
            TranslationParameter human = new TranslationParameter(
                TranslationKeys.NameKey,
                TranslationKeys.GetHumanFullNameTranslation(_vehicle.Human)
                );
            TranslationParameter animalType = new TranslationParameter(
                TranslationKeys.AnimalTypeKey,
                TranslationKeys.GetAnimalTypeTranslation(_vehicle.Human.Animal.Type)
                );
            TranslationParameter animalName = new TranslationParameter(
                TranslationKeys.AnimalNameKey, 
                TranslationKeys.GetAnimalName(_vehicle.Human.Animal)
                );
            _signalBus.Fire(new SendNotificationEvent(
                TranslationKeys.WrongAnimalWaitingFor,
                human, 
                animalType, 
                animalName
                ));

            return;
        }

        var interactable = _playerHandle.HeldInteractable();

        if (interactable != null && interactable.GetItemID() != ItemID.Accesories_Leash)
        {
            if (!_playerHandle.TryToDropObject(null, false, false, true))
                return;
        }

        _vehicle.Animal = myEvent.AnimalInfo;
        // The animal is marked not pickable for its walk to the van.
        _vehicle.Animal.Interaction.Pickable = false;

        // The action is tried at once, then every 0.3 seconds from 1.3 seconds on, until a run
        // cancels the repeat. IsInvoking stops a second event from starting a second repeat.
        if (myEvent.AnimalInfo.Type != AnimalType.Horse)
        {
            if (!IsInvoking("TryAddActionToanimal"))
            {
                TryAddActionToanimal();
                InvokeRepeating("TryAddActionToanimal", 1.3f, 0.3f);
            }
        }
        else
        {
            if (!IsInvoking("TryAddActionToHorse"))
            {
                TryAddActionToHorse();
                InvokeRepeating("TryAddActionToHorse", 1.3f, 0.3f);
            }
        }
    }
    /// <summary>
    /// True only when a van is out with a human and animal, and this interaction's AnimalInfo is
    /// the very instance that human wants; any missing link returns false.
    /// </summary>
    public bool IsCorrectAnimal(AnimalInteraction animal)
    {
        if(_vehicle == null)
        {
            return false;
        }
        if (_vehicle.Human == null)
        {
            return false;
        }
        if (_vehicle.Human.Animal == null)
        {
            return false;
        }
        return _vehicle.Human.Animal == animal.AnimalInfo;
    }

    /// <summary>
    /// While the player still holds the animal, the run returns and the repeat goes on. Otherwise
    /// it sends the same events as PassDog and cancels the repeat.
    /// </summary>
    private void TryAddActionToanimal()
    {
        var item = _playerHandle.HeldInteractable();
        if (item == _vehicle.Animal.Interaction)
            return;

        _passAnimalAction.SetPoint(_vehicle.Vehicle.EnterPoint);
        _passAnimalAction.SetFlyPoint(_vehicle.Vehicle.SitPoint.position);

        _signalBus.Fire(new StopAnimalInteractionEvent() { AnimalInfo = _vehicle.Animal});
        _signalBus.Fire(new AddAnimalActionEvent() { AnimalInfo = _vehicle.Animal, Action = _passAnimalAction});
        _signalBus.Fire(new BlockCloseGateEvent() { Blocked = true});
        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.StartPuttingAnimalInTheCarDog});

        CancelInvoke("TryAddActionToanimal");
    }
    #endregion


    /// <summary>
    /// Cancels its own repeat first and never checks what the player holds, so the setup does not
    /// wait on the player.
    /// </summary>
    private void TryAddActionToHorse()
    {
        CancelInvoke("TryAddActionToHorse");

        _passHorseAction.SetPoint(_vehicle.Vehicle.EnterPoint);

        _passHorseAction.SetInnerVanPoint(_vehicle.Vehicle.SitPoint);

        HorseCarrier owner = (HorseCarrier)_vehicle.Vehicle.Carrer;

        // The path is the carrier's WalkDownPath points with the seat appended as the last point.
        // With three path transforms the array holds four entries: indices 0 to 2 from the path
        // and index 3 for the SitPoint.
        Vector3[] pathToFollow = new Vector3[owner.WalkDownPath.Length + 1];

        for (int i = 0; i < owner.WalkDownPath.Length; i++)
        {
            pathToFollow[i] = owner.WalkDownPath[i].position;
        }

        pathToFollow[owner.WalkDownPath.Length] = _vehicle.Vehicle.SitPoint.position;

        _signalBus.Fire(new StopAnimalInteractionEvent() { AnimalInfo = _vehicle.Animal });
        // The horse action goes straight to the animal's AI rather than through
        // AddAnimalActionEvent, and its path is set right after.
        _vehicle.Animal.AnimalAI.AddAction(_passHorseAction);
        _signalBus.Fire(new BlockCloseGateEvent() { Blocked = true });

        _passHorseAction.SetPath(pathToFollow);
    }

    #region Cat
    /// <summary>
    /// Handles a cat handed to the human. ErrorOccured groups the null checks on the event, the van
    /// and the action; if any fails, an error is logged and the handover stops.
    /// </summary>
    private void PassCat(PassCatToHumanEvent animalInfo)
    {
        bool ErrorOccured()
        {
            if (animalInfo == null)
                return true;

            if (animalInfo.AnimalInfo == null)
                return true;

            if (_vehicle == null)
                return true;

            if (_passAnimalAction == null)
                return true;

            return false;
        }

        if (!_animalTypes.Contains(animalInfo.AnimalInfo.Type))
            return;

        if (ErrorOccured())
        {
            Debug.LogError($"Error occured in {typeof(Adoption)}");
            return;
        }

        if (animalInfo.AnimalInfo != _vehicle.Human.Animal)
        {
            TranslationParameter human = new TranslationParameter(
                TranslationKeys.NameKey,
                TranslationKeys.GetHumanFullNameTranslation(_vehicle.Human)
                );
            TranslationParameter animalType = new TranslationParameter(
                TranslationKeys.AnimalTypeKey,
                TranslationKeys.GetAnimalTypeTranslation(_vehicle.Human.Animal.Type)
                );
            TranslationParameter animalName = new TranslationParameter(
                TranslationKeys.AnimalNameKey, 
                TranslationKeys.GetAnimalName(_vehicle.Human.Animal)
                );
            _signalBus.Fire(new SendNotificationEvent(
                TranslationKeys.WrongAnimalWaitingFor,
                human, 
                animalType, 
                animalName
                ));

            return;
        }

        _vehicle.Animal = animalInfo.AnimalInfo;
        // No action is added for the cat. Its raise action is stopped and kept from re-enabling
        // the agent, the agent is destroyed, and the carrier's PutInCat places the cat.
        animalInfo.AnimalInfo.Interaction.GetRaiseAction().DoNotEnableAgent = true;
        animalInfo.AnimalInfo.Interaction.GetRaiseAction().Raising = false;
        Destroy(animalInfo.AnimalInfo.AnimalAI.Behaviour.GetAgent());

        ((CatDogCarrier)_vehicle.Vehicle.Carrer).PutInCat();
        _passAnimalAction.SetPoint(_vehicle.Vehicle.EnterPoint);

        _passAnimalAction.SetFlyPoint(_vehicle.Vehicle.SitPoint.position);
        _signalBus.Fire(new BlockCloseGateEvent() { Blocked = true});
        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.StartPuttingAnimalInTheCarCat});
    }
    #endregion

    /// <summary>
    /// Starts the departure one second after AnimalInCar. While the player is inside the trigger,
    /// it reschedules itself every second and asks them to step away. After that the door closes,
    /// the summary event goes out and the drive-away trigger plays.
    /// </summary>
    private void Go()
    {
        if (_playerIsNear)
        {
            Invoke("Go", 1);
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.StepAwayFromVehicle));

            return;
        }
        
        _signalBus.Fire(new NotLookingAtAnimalEvent() { });

        _vehicle.Vehicle.CloseDoor();
        // Only dogs report DoorClosedDog; cats, horses and every other type report DoorClosedCat.
        var playerAction = (_vehicle.Animal.Type == AnimalType.Dog) ? PlayerAction.DoorClosedDog : PlayerAction.DoorClosedCat;

        _signalBus.Fire(new AdoptionSummaryEvent() { Human = _vehicle.Human });
        _signalBus.Fire(new PassActionEvent() { Action = playerAction });
        _vehicleAnim.SetTrigger(_driveAway);

        // For horses the gate closes four seconds later instead of at once.
        if (_vehicle.Animal.Type != AnimalType.Horse)
        {
            CloseGate();
        }
        else
        {
            Invoke("CloseGate", 4f);
        }
    }

    /// <summary>
    /// Going by the callers, ToggleGateEvent(false) opens the gate and true closes it.
    /// </summary>
    private void OpenGate()
    {
        _signalBus.Fire(new ToggleGateEvent(false));
    }
    private void CloseGate()
    {
        _signalBus.Fire(new ToggleGateEvent(true));
    }


    #region Vehicle stuff

    /// <summary>
    /// Handles AnimalInVehicleEvent, which the go-to-vehicle action fires once the animal is
    /// inside. The animal is parented to the van so it leaves with it, and the gate block is
    /// lifted. The human is dequeued only here, so until now the head is still the human this van
    /// serves.
    /// </summary>
    private void AnimalInCar()
    {
        if (_vehicle == null)
        {
            return;
        }
        if (_vehicle.Animal == null)
        {
            return;
        }
        
        _lastAnimalType = _vehicle.Animal.Type;
        _vehicle.Animal.transform.parent = _vehicle.Vehicle.gameObject.transform;

        _signalBus.Fire(new BlockCloseGateEvent() { Blocked = false});
        // Dogs map to PutAnimalInTheCarDog and every other type to the cat action; the general
        // PutAnimalInTheCar is sent first.
        PlayerAction myPlayerAction = _vehicle.Animal.Type == AnimalType.Dog ? PlayerAction.PutAnimalInTheCarDog : PlayerAction.PutAnimalInTheCarCat;

        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.PutAnimalInTheCar });
        _signalBus.Fire(new PassActionEvent() { Action = myPlayerAction });

        if (_vehicle.Animal != null)
        {
            _logger.Log(LogType.Log, nameof(Adoption), this, 
                $"{_vehicle.Animal.Type} named \"{_vehicle.Animal.Name}\" WAS PUT in the vehicle");
        }
        _humans.Dequeue();

        Invoke("Go", 1);
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void ChangeAnimatorSpeed()
    {
    }

    /// <summary>
    /// Public entry called when the van has driven off. It clears the adoption flag and sends one
    /// action for the animal's type (Kitten, Puppy, Dog, Cat or Horse; other types send none). It
    /// then sets the animal's general status to Normal, unparents it, destroys the van and finishes
    /// both actions.
    /// </summary>
    public void Gone()
    {
        _duringAdoption = false;
        if (_vehicle.Animal.Type == AnimalType.Kitten)
        {
            _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.KittenAdopted });
        }
        if (_vehicle.Animal.Type == AnimalType.Puppy)
        {
            _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.PuppyAdopted });
        }
        if (_vehicle.Animal.Type == AnimalType.Dog)
        {
            _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.VehicleGoneDog });
        }
        if (_vehicle.Animal.Type == AnimalType.Cat)
        {
            _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.VehicleGoneCat });
        }
        if (_vehicle.Animal.Type == AnimalType.Horse)
        {
            _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.HorseAdopted });
        }
        _signalBus.Fire(new AnimalConditionChangedEvent() { Animal = _vehicle.Animal, Need = AnimalNeedType.GeneralStatus, NeedState = AnimalNeedState.Normal });

        if(_vehicle.Animal != null)
        {
            _logger.Log(LogType.Log, nameof(Adoption), this, 
                $"Adoption of {_vehicle.Animal.Type} named \"{_vehicle.Animal.Name}\" is FINISHED");

            _vehicle.Animal.transform.SetParent(null);
        }

        Destroy(_vehicle.Vehicle.gameObject);

        if (_passAnimalAction)
        {
            _passAnimalAction.FinishWithAction();
        }

        if (_passHorseAction)
        {
            _passHorseAction.FinishWithAction();
        }

        // _vehicle is cleared before the final DogCarIn or CatCarIn report, which reads
        // _lastAnimalType instead; dogs map to DogCarIn and every other type to CatCarIn.
        _vehicle = null;

        if (_lastAnimalType == AnimalType.None)
            return;

        var myPlayerAction = (_lastAnimalType == AnimalType.Dog) ? PlayerAction.DogCarIn : PlayerAction.CatCarIn;
        _signalBus.Fire(new PassActionEvent() { Action = myPlayerAction });

        _lastAnimalType = AnimalType.None;
    }

    /// <summary>
    /// Record of one adoption: the spawned van, the human it serves and, once handed over, the
    /// animal.
    /// </summary>
    [System.Serializable]
    private class Veh
    {
        public Vehicle Vehicle;

        public Human Human;

        public float Timer = 0;

        public AnimalInfo Animal;
    }
    #endregion

    #endregion
}
