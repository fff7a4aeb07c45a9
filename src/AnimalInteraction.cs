/*
 * Drives a pickable animal through the player's pick-up, carry, drop and patting interactions,
 * turning each step into signal-bus events. Pickup succeeds at once in OnPickUp, or
 * FailedPickingUp retries through WaitForPickUp every 0.1 s until NotAbleToStartPickingUp allows
 * it or the retry limit is passed. While the animal is held, the location set by OnChangeLocation
 * and the player's focused interactable choose the hold tooltip and decide whether AbleToDrop
 * releases the animal. The station field set by PutOnModule and cleared by TakeOffFromModule
 * controls patting, colliders, drop motion and which info ShowInfo opens. A drop starts an
 * animation, and OnEndAnimation then gives back player control, collider and free will.
 */
using System;
using System.Collections;
using Zenject;
using DG.Tweening;
using UnityEngine;
using Cinemachine;

public class AnimalInteraction : Interactable, IAnimatable
{
    /// <summary>
    /// CheckIsFree polls this flag and enters usable mode once it is true. CanBeUsedByPlayer sets
    /// it.
    /// </summary>
    public bool _canBeUsedByPlayer;
    /// <summary>
    /// VeryBusy blocks pickup in AbleToPickup and in NotAbleToStartPickingUp, though at different
    /// points in their checks.
    /// </summary>
    public AnimalState AnimalState; 
    [Inject, HideInInspector] public readonly AnimalInfo AnimalInfo;
    
    [Inject] private readonly GameTimeController _gameTime;
    [Inject] private readonly IWashAnimal _washAnimal;
    [Inject] private readonly HealingAnimalTooltips _healingTooltips;
    [Inject] private readonly InputData _input;
    [Inject] private readonly AnimalSetting _animalSetting;
    [Inject] private readonly DiContainer _diContainer;
    [Inject] private readonly AnimalColliderController _colliderController;
    

    [SerializeField] private RaiseAction _raiseAction;
    [SerializeField] private WashingAction _washingAction;
    [SerializeField] private PattingAction _pattingAction;
    [SerializeField] private PuppyPattingAction _puppyPattingAction;
    [SerializeField] private LocationChecker _locationChecker;
    /// <summary>
    /// OnEndAnimation resets this to PutOffTheDog, so a type set through SetAnimationType lasts for
    /// one animation only.
    /// </summary>
    [SerializeField] private AnimationType _animationType = AnimationType.PutOffTheDog;
    /// <summary>
    /// OnDrop recomputes this only when the animal is off every station. On a station it keeps the
    /// value last given to SetDropPoint, which starts as the origin.
    /// </summary>
    public Vector3 DropPoint { get; private set; } = Vector3.zero;

    private LocationType _currentLocation;

    private GameObject _healthCrossParticle;
    private GameObject _healthMinusParticle;
    /// <summary>
    /// Default means the animal is on no station. IsOnSomeStation and every IsOnModule check rely
    /// on this.
    /// </summary>
    private ModuleFunctionType _onStation;

    private TooltipsWhileHoldingAnimal _tooltipWhileHoldingAnimal;

    /// <summary>
    /// Consecutive retries since the last successful or abandoned pickup. NotAbleToStartPickingUp
    /// gives up once the count exceeds 50, which is the 51st pending retry.
    /// </summary>
    private int _tryingToPickupAnimalIterations;
    private const int _maxTriesToPickupAnimal = 50;

    public LocationType CurrentLocation => _currentLocation;

    public PattingAction PattingAction => _pattingAction;
    public ModuleFunctionType OnStation => _onStation;
    public bool IsOnSomeStation => _onStation != ModuleFunctionType.Default;

    public AnimationType AnimationType { get => _animationType; set => _animationType = value; }

    public float ScaleOfInteractables = 1f;

    /// <summary>
    /// PickupSucced calls this again on every pickup. The lookups by type keep the PhotoTable and
    /// Gate interactions from being added more than once.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        
        _healthCrossParticle = Resources.Load<GameObject>("Particle Effects/Health Cross Particle");
        _healthMinusParticle = Resources.Load<GameObject>("Particle Effects/Health Minus Particle");
        if (TooltipsHandler != null) {
            TooltipsHandler.ChangeName(AnimalInfo.Name);   
        }

        if (InteractionOfType(InteractableTypes.PhotoTable) == null)
        {
            Interactions.Add(new Interaction(TranslationKeys.PutAnimal, InteractableTypes.PhotoTable, InteractionTypes.UseFocused));
        }

        if (InteractionOfType(InteractableTypes.Gate) == null)
        {
            Interactions.Add(new Interaction("", InteractableTypes.Gate, InteractionTypes.None, true));
        }
    }

    /// <summary>
    /// The LocationChecker is looked up on the same object before the base class runs. The tooltip
    /// helper is built with new, so it must be injected by hand through the container.
    /// </summary>
    protected override void InitializeAtAwake()
    {
        if (!_locationChecker)
        {
            _locationChecker = GetComponent<LocationChecker>();
        }

        base.InitializeAtAwake();
        _tooltipWhileHoldingAnimal = new TooltipsWhileHoldingAnimal(this);
        _diContainer.Inject(_tooltipWhileHoldingAnimal);
        // If no renderer was assigned, the animal's skinned mesh is used for renderer-based
        // behaviour.
        if (MyRenderer == null)
        {
            MyRenderer = AnimalInfo.SkinnedMesh;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // These subscriptions are undone in OnDisable, before the base teardown runs.
        _signalBus.Subscribe<PassStatusEvent>(SetStatus);
        _signalBus.Subscribe<PlayerChangedLocationEvent>(PlayerChangedLocation);
    }

    protected override void OnDisable()
    {
        _signalBus.Unsubscribe<PassStatusEvent>(SetStatus);
        _signalBus.Unsubscribe<PlayerChangedLocationEvent>(PlayerChangedLocation);
        base.OnDisable();
    }

    private void Update()
    {
        // Runs every frame, so _tooltipWhileHoldingAnimal must already exist. InitializeAtAwake
        // creates it.
        _tooltipWhileHoldingAnimal.CheckVehicleFocus();
    }

    public void PutOnModule(ModuleFunctionType module)
    {
        _onStation = module;
    }

    public bool IsOnModule(ModuleFunctionType module)
    {
        return _onStation == module;
    }

    public void TakeOffFromModule()
    {
        _onStation = ModuleFunctionType.Default;
    }


    /// <summary>
    /// Undoes the interaction lock set by OnStartAnimation. On Shower or Surgery the animal keeps
    /// its current collider and free will. On PhotoTable the collider is reset, but free will and
    /// the interaction stop are not fired.
    /// </summary>
    public void OnEndAnimation()
    {
        _player.UnlockInteractions();

        if (!IsOnModule(ModuleFunctionType.Shower) &&
            !IsOnModule(ModuleFunctionType.Surgery)) {
            if (!IsOnModule(ModuleFunctionType.PhotoTable)) {
                    _signalBus.Fire(new ToggleFreeWillEvent() { AnimalInfo = AnimalInfo, Toggle = true });
                    _signalBus.Fire(new StopAnimalInteractionEvent() { AnimalInfo = AnimalInfo });
            }
            
            ChangeToGeneralCollider();
        }

        _signalBus.TryFire(new AnimalDroppedEvent() { AnimalInfo = AnimalInfo });
        AnimationType = AnimationType.PutOffTheDog;
    }

    /// <summary>
    /// Locks player interactions until OnEndAnimation and starts the drop animation, with this
    /// object as the caller.
    /// </summary>
    public void OnStartAnimation()
    {
        _player.LockInteractions();
        _signalBus.Fire(new BlockPlayerEvent(false, this));
        _signalBus.Fire(new StartAnimationEvent()
        {
            ObjectToGive = null,
            Animal = AnimalInfo,
            Caller = this,
            StartFromAnimationPoint = false
        });

    }

    /// <summary>
    /// Off a station, the animal lands at its own x/z on the player's ground height. On a station
    /// it jumps to the DropPoint given earlier.
    /// </summary>
    public override void OnDrop()
    {
        if (!IsOnSomeStation) {
            DropPoint = new Vector3(transform.position.x, _player.Info.GroundHeight, transform.position.z);
        }
        Clickable = true;
        _isHeld = false;

        // The animation starts before the tween, so player interactions are locked while the
        // animal moves.
        OnStartAnimation();

        // Puts the mesh back on the "Animal" layer.
        AnimalInfo.SkinnedMesh.gameObject.layer = LayerMask.NameToLayer("Animal");
        if (!IsOnSomeStation) {
            // A one-second slide off a station; on a station, one 0.2-high jump lasting one
            // second.
            transform.DOMove(DropPoint, 1f);
        } else {
            transform.DOJump(DropPoint, 0.2f, 1, 1);
        }

        _player.UnpressedToDrop();

        TryToBindToCage();
        // _isHeld is already false here, so both hold tooltips are cleared rather than showing the
        // warning.
        HideHoldTooltips();
    }

    /// <summary>
    /// Does nothing unless the object of the current location has a Cage component.
    /// </summary>
    public void TryToBindToCage()
    {
        if (_locationChecker.ObjectOfLocation == null)
        {
            return;
        };

        Cage cageOfTheAnimal = _locationChecker.ObjectOfLocation.GetComponent<Cage>();
        if (cageOfTheAnimal == null) return;

        cageOfTheAnimal.PutAnimalInside(AnimalInfo);
    }

    public void TryToBindToWashingModule() {
        if (_locationChecker.ObjectOfLocation == null) {
            return;
        };

        WashingPlace washingPlace = _locationChecker.ObjectOfLocation.GetComponent<WashingPlace>();
        if (washingPlace == null) return;

        washingPlace.BindAnimalToWashingModule(AnimalInfo);
    }

    /// <summary>
    /// Mirrors TryToBindToWashingModule and is silent when there is no location object or no
    /// WashingPlace.
    /// </summary>
    public void UnbindAnimalFromWashingModule() {
        if (_locationChecker.ObjectOfLocation == null) {
            return;
        }; 

        WashingPlace washingPlace = _locationChecker.ObjectOfLocation.GetComponent<WashingPlace>();

        if (washingPlace == null) {
            return;
        }

        washingPlace.UnbindAnimalFormWashingModule(AnimalInfo);
    }

    /// <summary>
    /// A linear scan over PlacableLocations. An empty array means no location is allowed.
    /// </summary>
    public bool InsideAllowedLocation()
    {
        for (int i = 0; i < PlacableLocations.Length; i++)
        {
            if (CurrentLocation == PlacableLocations[i])
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Refuses when the animal is not pickable, or when the AI is busy with any action other than
    /// the raise action. Each exit fires BlockPlayerEvent(false), matching the true that
    /// FailedPickingUp sends.
    /// </summary>
    public override void OnPickUp()
    {
        if (!Pickable) {
            _signalBus.Fire(new BlockPlayerEvent(false, this));
            return;
        }
        
        if (AnimalInfo.AnimalAI.IsCurrentActionNotNull() &&
            AnimalInfo.AnimalAI.CurrentAction != _raiseAction) {
            _signalBus.Fire(new BlockPlayerEvent(false, this));
            return;
        }

        _signalBus.Fire(new AnimalPickedUpEvent()
        {
            AnimalInfo = AnimalInfo
        });

        // Queues the raise action on the AI. From then on AbleToPickup and NotAbleToStartPickingUp
        // accept it as the current action.
        _signalBus.Fire(new AddAnimalActionEvent()
        {
            AnimalInfo = AnimalInfo,
            Action = _raiseAction
        });
        _signalBus.Fire(new BlockPlayerEvent(false, this));
        _player.UnlockInteractions();
        PickupSucced();
    }

    /// <summary>
    /// The IsInvoking guard keeps at most one pending retry. Disabling the AI and stopping its
    /// interaction gives the current action a chance to clear before WaitForPickUp runs 0.1 s
    /// later.
    /// </summary>
    public override void FailedPickingUp()
    {
        if (IsInvoking("WaitForPickUp")) {
            return;
        }
        _tryingToPickupAnimalIterations++;

        _player.LockInteractions();
        AnimalInfo.AnimalAI.EnableAI(false);
        _signalBus.Fire(new BlockPlayerEvent(true, this));
        AnimalInfo.AnimalAI.StopInteraction();
        Invoke("WaitForPickUp", 0.1f);
    }

    /// <summary>
    /// On giving up, it resets the counter and restores the player. Otherwise it asks the player to
    /// pick this animal up again.
    /// </summary>
    private void WaitForPickUp()
    {
        if (NotAbleToStartPickingUp()) {
            _tryingToPickupAnimalIterations = 0;
            _player.UnlockInteractions();
            _signalBus.Fire(new BlockPlayerEvent(false, this));
            return;
        }

        _player.PickUp(this);
    }

    /// <summary>
    /// The retry limit is checked first, then Pickable. A missing current action or the raise
    /// action allows pickup, while a non-interruptible action or VeryBusy blocks it. VeryBusy is
    /// reached only when another action is running, so a VeryBusy animal with no current action
    /// returns false here.
    /// </summary>
    private bool NotAbleToStartPickingUp() {
        if (_tryingToPickupAnimalIterations > _maxTriesToPickupAnimal) {
            Debug.LogException(new System.Exception("Couldn't pickup an animal!, current animal's action: " + AnimalInfo.AnimalAI.Action));
            return true;
        }
        
        if (!Pickable) {
            return true;
        }

        if (AnimalInfo.AnimalAI.IsCurrentActionNull()) {
            return false;
        }

        if (AnimalInfo.AnimalAI.CurrentAction == _raiseAction) {
            return false;
        }

        if (AnimalInfo.AnimalAI.CurrentAction.NotInterruptible) {
            return true;
        }

        if (AnimalState == AnimalState.VeryBusy) {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Resets the retry count and re-initialises the animal, then marks it held and unclickable.
    /// </summary>
    private void PickupSucced() {
        _tryingToPickupAnimalIterations = 0;
        Initialize();
        _isHeld = true;

        Clickable = false;
        // The vector runs from the player to the animal. An angle under 90° with the animal's
        // right means the player stands on its left. Example: player directly left, angle 0°, so
        // rotation -90 and positive local x.
        Vector3 playerToTransform = transform.position - _player.transform.position;
        if (Vector3.Angle(transform.right, playerToTransform) < 90) {
            RotationOffset = new Vector3(0, -90f, 0);
            StaticLocalPosition = new Vector3(Mathf.Abs(StaticLocalPosition.x), StaticLocalPosition.y, StaticLocalPosition.z);
        } else {
            RotationOffset = new Vector3(0, 90f, 0);
            StaticLocalPosition = new Vector3(-Mathf.Abs(StaticLocalPosition.x), StaticLocalPosition.y, StaticLocalPosition.z);
        }

        // Unless the secondary interaction input is still held, the player is put into the
        // pressed-to-drop state. OnDrop reverses it with UnpressedToDrop.
        if (!_input.InteractionSecondaryIsHeld) {
            _player.PressedToDrop();
        }
        // The collider stays off while the animal is carried. OnEndAnimation restores the general
        // collider.
        TurnOffCollider();
        RefreshHoldTootltip();
        if (InsideAllowedLocation()) {
            RefreshHoldTootltip();
        }
    }

    /// <summary>
    /// Ignored on a station. Otherwise the player records this animal as the one being patted, then
    /// patting starts.
    /// </summary>
    public override void EnterUsableMode(Interactable other)
    {
        if (IsOnSomeStation) {
            return;
        }
        _player.PattingAnimal = this;
        base.EnterUsableMode(other);
        StartPatting();
    }

    /// <summary>
    /// The start event always fires. The mesh collider is used only when the general status level
    /// is at least MinTrusting.
    /// </summary>
    public void StartPatting()
    {
        _signalBus.Fire(new StartPattingEvent());
        if (AnimalInfo.InternalState.GeneralStatusLevel < _animalSetting.MinTrusting)
        {
            return;
        }

        ChangeToMeshCollider(true);
    }

    /// <summary>
    /// Clears the patting link set by EnterUsableMode. On Shower or Surgery it leaves the collider
    /// and free will to those modules.
    /// </summary>
    protected override void OnExitUsableMode()
    {
        base.OnExitUsableMode();
        _signalBus.Fire(new EndPattingEvent());

        _player.PattingAnimal = null;

        if (!IsOnModule(ModuleFunctionType.Shower) &&
            !IsOnModule(ModuleFunctionType.Surgery)) {
            ChangeToGeneralCollider();
            _signalBus.Fire(new ToggleFreeWillEvent() { AnimalInfo = AnimalInfo, Toggle = true });
        }
    }

    /// <summary>
    /// The guards run in order: station, stopped game time, handing a held dog to the focused
    /// vehicle (which uses up the Use), then holding anything. Only then do status display,
    /// interaction stop, patting action and usable mode start.
    /// </summary>
    public override void Use()
    {
        if (IsOnSomeStation) {
            return;
        }
        if (_gameTime.TimeIsStopped())
        {
            return;
        }

        if (TryPassAnimalWithoutLeash(_player.FocusedInteractable() as Vehicle))
        {
            return;
        }
        
        if (_player.HeldInteractable() != null)
        {
            return;
        }

        _signalBus.Fire(new ShowAnimalStatusesEvent());
        _signalBus.Fire(new StopAnimalInteractionEvent()
        {
            AnimalInfo = AnimalInfo
        });
        StartPattingAction();

        EnterUsableMode(this);
    }

    /// <summary>
    /// A focused surgery table, washing place or vehicle handles the drop itself, so false is
    /// returned. A washing place takes the animal only when its interaction exists and is not
    /// forbidden.
    /// </summary>
    public override bool AbleToDrop()
    {
        Interactable focusedInteractable = _player.FocusedInteractable();
        if (focusedInteractable != null)
        {
            SurgeryTable surgeryTable = focusedInteractable as SurgeryTable;
            if (surgeryTable)
            {
                surgeryTable.Use();
                return false;
            }

            WashingPlace washingPlace = focusedInteractable as WashingPlace;
            if (washingPlace)
            {
                if (TryGetInteractionType(InteractableTypes.WashingPlace, out Interaction interactionInfo))
                {
                    if (!interactionInfo.ActionForbidden)
                    {
                        washingPlace.PutAnimalInside(AnimalInfo);
                    }
                }

                return false;
            }

            Vehicle vehicle = focusedInteractable as Vehicle;
            if (vehicle != null)
            {
                TryPassAnimalWithoutLeash(vehicle);
                return false;
            }
        }
        
        // The cage check applies only when the location type matches the animal's kind. For
        // example, a cat in a DogCage location skips it and goes straight to
        // InsideAllowedLocation.
        if ((_currentLocation == LocationType.CatCage && AnimalInfo.Type == AnimalType.Cat) ||
            (_currentLocation == LocationType.DogCage && AnimalInfo.Type == AnimalType.Dog) ||
            (_currentLocation == LocationType.KittyCage && AnimalInfo.Type == AnimalType.Kitten) ||
            (_currentLocation == LocationType.PuppyCage && AnimalInfo.Type == AnimalType.Puppy))
        {
            if (_locationChecker == null)
            {
                return false;
            }

            if (_locationChecker.ObjectOfLocation == null)
            {
                return false;
            }
            

            // A cage may veto the drop. If the location object has no Cage, the allowed-location
            // list alone decides.
            if (_locationChecker.ObjectOfLocation.TryGetComponent(out Cage cage))
            {
                if (!cage.AbleToPutAnimal(AnimalInfo))
                {
                    return false;
                };
            }
        }

        return InsideAllowedLocation();
    }

    /// <summary>
    /// Only a held dog is handed to a non-null vehicle. If no Vehicle interaction entry exists, the
    /// handoff still goes ahead; only an explicitly forbidden one stops it.
    /// </summary>
    private bool TryPassAnimalWithoutLeash(Vehicle vehicle)
    {
        if (!IsHeld())
        {
            return false;
        }
        
        if (vehicle == null)
        {
            return false;
        }

        if (AnimalInfo.Type != AnimalType.Dog)
        {
            return false;
        }

        if (TryGetInteractionType(InteractableTypes.Vehicle, out Interaction interactionInfo))
        {
            if (interactionInfo.ActionForbidden)
            {
                return false;
            }
        }
        
        vehicle.SendAnimalInfo(AnimalInfo);
        return true;
    }

    public override void OnNotAbleToDrop()
    {
        _player.UnlockInteractions();
        base.OnNotAbleToDrop();
    }

    /// <summary>
    /// Shower and Surgery show their own panels through the cross-interaction path. Elsewhere, the
    /// pet hint appears only when the animal is clickable and off every station.
    /// </summary>
    public override void ShowInfo()
    {
        if (IsOnModule(ModuleFunctionType.Shower)) {
            OnEnterCrossInteraction();
            _washAnimal.ShowInfo();
        } else if (IsOnModule(ModuleFunctionType.Surgery)) {
            OnEnterCrossInteraction();
            _healingTooltips.ShowInfo(TooltipsHandler);
        } else {
            TooltipsHandler.SetLeftTooltip(Clickable && !IsOnSomeStation ? TranslationKeys.PetAnimal : "");
            base.ShowInfo();
            TooltipsHandler.ShowInfo(TooltipType.Name, AnimalInfo.Name, default);
        }
    }

    /// <summary>
    /// OnEnterNoInteraction and OnFocus use the same pair: send this animal to the statuses
    /// controller, then show the UI. OnEndFocus hides it.
    /// </summary>
    public override void OnEnterCrossInteraction()
    {
        base.OnEnterCrossInteraction();
        _signalBus.Fire(new PassAnimalToStatusesControllerEvent()
        {
            AnimalInfo = AnimalInfo
        });
        _signalBus.Fire(new ShowUIEvent());
    }

    public override void OnEnterNoInteraction()
    {
        base.OnEnterNoInteraction();
        _signalBus.Fire(new PassAnimalToStatusesControllerEvent()
        {
            AnimalInfo = AnimalInfo
        });
        _signalBus.Fire(new ShowUIEvent());
    }

    public override void OnFocus()
    {
        base.OnFocus();
        _signalBus.Fire(new PassAnimalToStatusesControllerEvent()
        {
            AnimalInfo = AnimalInfo
        });
        _signalBus.Fire(new ShowUIEvent());
    }

    public override void OnEndFocus()
    {
        base.OnEndFocus();
        _signalBus.Fire(new NotLookingAtAnimalEvent());
        _signalBus.Fire(new HideUIEvent());
    }

    /// <summary>
    /// Passing true skips TryChangeInteractionState, because the focused interactable has just been
    /// left.
    /// </summary>
    public override void OnExitFocusWithOther(Interactable interactable)
    {
        base.OnExitFocusWithOther(interactable);

        RefreshHoldTootltip(true);
    }

    /// <summary>
    /// The regular patting action wins. The puppy variant is used only when the regular one is
    /// unassigned, and nothing is queued if both are missing.
    /// </summary>
    public void StartPattingAction()
    {
        if (_pattingAction != null)
        {
            _signalBus.Fire(new AddAnimalActionEvent()
            {
                AnimalInfo = AnimalInfo,
                Action = _pattingAction
            });
        }
        else if (_puppyPattingAction != null)
        {
            _signalBus.Fire(new AddAnimalActionEvent()
            {
                AnimalInfo = AnimalInfo,
                Action = _puppyPattingAction
            });
        }

    }

    public void ChangeToMeshCollider(bool RefreshJustOnce = false) {
        _colliderController.ChangeToMeshCollider(RefreshJustOnce);
    }

    public void SetAnimationType(AnimationType anim)
    {
        AnimationType = anim;
    }
    public void SetDropPoint(Vector3 point)
    {
        DropPoint = point;
    }

    public RaiseAction GetRaiseAction()
    {
        return _raiseAction;
    }

    public void CanBeUsedByPlayer(bool canBeUsedByPlayer)
    {
        _canBeUsedByPlayer = canBeUsedByPlayer;
    }
    
    public WashingAction GetWashingAction()
    {
        return _washingAction;
    }
    
    public void ChangeToGeneralCollider()
    {
        _colliderController.ChangeToGeneralCollider();
    }

    public void TurnOffCollider() {
        _colliderController.TurnOffCollider();
    }

    /// <summary>
    /// Handles every PassStatusEvent on the bus, without filtering by animal, and forwards its
    /// percent to the base SetStatus.
    /// </summary>
    private void SetStatus(PassStatusEvent myEvent)
    {
        SetStatus(myEvent.Percent);
    }

    /// <summary>
    /// Reschedules itself every 0.02 s until _canBeUsedByPlayer becomes true.
    /// </summary>
    private void CheckIsFree()
    {
        if (_canBeUsedByPlayer)
        {
            EnterUsableMode(this);
        }
        else
        {
            Invoke("CheckIsFree", 0.02f);
        }
    }

    /// <summary>
    /// A null target location maps to None. The tooltip refreshes only when the location type
    /// changes, so CatCage to CatCage does nothing.
    /// </summary>
    public override void OnChangeLocation(LocationType from, Location to)
    {
        if (to == null)
        {
            _currentLocation = LocationType.None;
        }
        else
        {
            _currentLocation = to.ThisLocation;
        }

        if (from != _currentLocation)
        {
            RefreshHoldTootltip();
        }
    }

    private void PlayerChangedLocation(PlayerChangedLocationEvent myEvent)
    {
        RefreshHoldTootltip();
    }

    /// <summary>
    /// Works only while the animal is held. Each helper call that returns true has set a tooltip
    /// and ends the refresh. Order: focused-interactable state first, then tooltips for a
    /// not-allowed location, or cage tooltips then allowed-location tooltips, with the player's
    /// location as the fallback.
    /// </summary>
    private void RefreshHoldTootltip(bool exitedInteractable = false)
    {
        if (!_isHeld) return;

        if (_tooltipWhileHoldingAnimal == null) {
            return;
        }

        if (!exitedInteractable) {
            if (_tooltipWhileHoldingAnimal.TryChangeInteractionState(_player.FocusedInteractable()))
                return;
        }

        if (!InsideAllowedLocation())
        {
            if (_tooltipWhileHoldingAnimal.IsInsideNotAllowedLocationTooltip(_currentLocation))
            {
                return;
            }
            _tooltipWhileHoldingAnimal.SetTooltipByPlayersLocation();
        }
        else
        {
            if (_locationChecker.ObjectOfLocation != null) {
                Cage cage = _locationChecker.ObjectOfLocation.GetComponent<Cage>();

                if (_tooltipWhileHoldingAnimal.ShowCageTooltip(_currentLocation, cage)) {
                    return;
                }
            }

            if (_tooltipWhileHoldingAnimal.IsInsideAllowedLocationTooltip(_currentLocation))
            {
                return;
            }

            _tooltipWhileHoldingAnimal.SetTooltipByPlayersLocation();
        }
    }

    private void HideHoldTooltips()
    {
        TooltipsHandler.ShowInfo(TooltipType.RightAdditional, "");
        // Shows the inappropriate-place warning in yellow only while the animal is still held.
        TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, _isHeld ? TranslationKeys.InnapropriatePlaceForAnimal : "", Color.yellow);
    }

    /// <summary>
    /// Checks the raise action before VeryBusy, so an animal already being raised stays pickable.
    /// Refusing a sleeping animal also fires the SleepInteruption player action.
    /// </summary>
    public override bool AbleToPickup()
    {
        if (!Pickable)
        {
            return false;
        }
        
        if (AnimalInfo.AnimalAI.CurrentAction == _raiseAction) {
            return true;
        }

        if (AnimalState == AnimalState.VeryBusy) return false;

        if (AnimalInfo.AnimalAI.IsCurrentActionNotNull() && AnimalInfo.AnimalAI.CurrentAction.NotInterruptible)
        {
            return false;
        }

        if (AnimalInfo.AnimalAI.IsCurrentActionNotNull())
        {
            if (AnimalInfo.AnimalAI.CurrentAction as AnimalSleepRandomly != null)
            {
                _signalBus.Fire(new PassActionEvent()
                {
                    Action = PlayerAction.SleepInteruption
                });
            }
            return false;
        }

        return true;
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        // Updates the held-animal tooltip state for the new target before the per-object
        // interaction flags are set.
        _tooltipWhileHoldingAnimal?.TryChangeInteractionState(interactable);

        Pillow pillow = interactable.GetComponent<Pillow>();
        if (pillow != null) {
            // A pillow or hut interaction is allowed, with a Click hint, only when the object
            // accepts this animal's AI and manual use. Otherwise it is forbidden and its info is
            // cleared.
            if (TryGetInteractionType(interactable.InteractableType, out var interactionPillow)) {
                if (AnimalInfo != null && pillow.CanDoAction(AnimalInfo.AnimalAI) && pillow.AbleToUseManually(AnimalInfo)) {
                    interactionPillow.ActionForbidden = false;
                    interactionPillow.SetInfo(TranslationKeys.Click);
                } else {
                    interactionPillow.ActionForbidden = true;
                    interactionPillow.SetInfo();
                }
            }
        }

        AnimalHut animalHut = interactable.GetComponent<AnimalHut>();
        if (animalHut != null) {
            if (TryGetInteractionType(interactable.InteractableType, out var interactionAnimalHut)) {
                if (AnimalInfo != null && animalHut.CanDoAction(AnimalInfo.AnimalAI) && animalHut.AbleToUseManually(AnimalInfo)) {
                    interactionAnimalHut.ActionForbidden = false;
                    interactionAnimalHut.SetInfo(TranslationKeys.Click);
                } else {
                    interactionAnimalHut.ActionForbidden = true;
                    interactionAnimalHut.SetInfo();
                }
            }
        }
        base.ShowInteractInfoWithOtherObject(interactable);
    }

    /// <summary>
    /// No outline in usable mode or while projecting. When a LOD controller exists, it draws the
    /// outline instead of the base renderer.
    /// </summary>
    public override void EnableOutline() {
        if (_player.UsableMode) {
            return;
        }

        if (_player.IsProjecting()) {
            return;
        }

        if (AnimalInfo.LODController == null) {
            base.EnableOutline();
            return;
        }

        AnimalInfo.LODController.EnableOutline(OutlineColor);
    }

    public override void DisableOutline(bool immediate = false) {
        if (AnimalInfo.LODController == null) {
            base.DisableOutline(false);
            return;
        }

        AnimalInfo.LODController.DisableOutline();
    }

    /// <summary>
    /// Animals carry no item info, so item-info setup and queries are stubbed out, and
    /// TryToInjectOurselfToFurniture yields nothing.
    /// </summary>
    protected override void TryInitializeItemInfo() { }

    public override ItemInfo GetItemInfo() {
        return null;
    }

    /// <summary>
    /// Leaving build mode restores the general collider, and OnEnableBuildMode turns it off.
    /// Colliders of animals on a station are left to that station.
    /// </summary>
    protected override void OnDisableBuildMode() {
        if (!IsOnSomeStation) {
            ChangeToGeneralCollider();
        }

        base.OnDisableBuildMode();
    }

    protected override void OnEnableBuildMode() {
        if (!IsOnSomeStation) {
            TurnOffCollider();
        }

        base.OnEnableBuildMode();
    }

    /// <summary>
    /// After the drop tooltip is hidden, the hold tooltip is rebuilt for the current focus and
    /// location.
    /// </summary>
    public override void HideDropTooltip() {
        base.HideDropTooltip();
        RefreshHoldTootltip();
    }

    public override bool HasItemInfo() {
        return false;
    }

    public override IEnumerator TryToInjectOurselfToFurniture() {
        yield break;
    }
}
