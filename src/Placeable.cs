/*
 * Lets a scene object be picked up in build mode, dragged along a horizontal ground plane under
 * the cursor, rotated, snapped and then placed, moved back, cancelled or sold. Each frame, Update
 * runs place, rotate, move, start-drag and cancel checks in that order, so a press that starts a
 * drag is only handled as a placement in a later frame. The collider manager reports contacts to
 * ProcessCollisions, which fills the overlap list and the current snap point that CanPlace reads.
 * Build-mode state, funds and notifications are shared with other systems through injected
 * services and SignalBus events. Costs add the item's own cost to the furnishings of its
 * Locations, scaled by difficulty.
 */
using System.Collections.Generic;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using Zenject;

/// <summary>
/// Placeable - prefab with colider tagged as TagNames.Placeable.
/// On this colider there must be Placeable.cs script binded. On each _camera, there must be
/// Physics Raycaster component added.
/// All objects which can overlap with a placeable must be tagged as TagNames.Room (if they are inside location) or
/// TagNames.Wall (if they are deco inside location)
/// </summary>
[RequireComponent(typeof(ItemInfo), typeof(PlaceableColliderManager))]
public class Placeable : MonoBehaviour, IInitializable, IBuildModeSelectable
{
    /// <summary>
    /// When true, the object is meant to be left out of highlighting; nothing in this class reads
    /// it.
    /// </summary>
    [field: SerializeField] public bool NotHiglightable { get; set; } = false;
    /// <summary>
    /// Locations whose ItemsParent children decide whether animals or locked items block moving,
    /// and whose furnishings add to the cost.
    /// </summary>
    [field: SerializeField] public virtual List<Location> Locations { get; protected set; } = new List<Location>();

    /// <summary>
    /// Backing value for Key; null or empty makes the Key getter create a new GUID string on first
    /// read.
    /// </summary>
    private string _key = null;

    #region Settings
    [Header("Settings")]
    [SerializeField] protected LayerMask _selectableLayer = ~0; // The layer selected as "selectable"
    /// <summary>
    /// Negative by default, and TryRotate applies -_rotateSpeed, so a RotateUI input of 1 turns the
    /// object 60 degrees per second.
    /// </summary>
    [SerializeField] float _rotateSpeed = -60f;
    /// <summary>
    /// Cell size used by SnapToGrid on the X and Z axes.
    /// </summary>
    [SerializeField] private float _snapGridResolution = Constants.BuildGridResolution; // Snap to multiple of this number in units
    /// <summary>
    /// Share of BuildingCurrentCost returned on demolition and shown by GetItemSellCost; 0.8 turns
    /// a cost of 150 into a refund of 120.
    /// </summary>
    [SerializeField] [Range(0f, 1f)] private float _sellMultiplier = .8f;
    /// <summary>
    /// Kept in step by ProcessCollisions and pruned by CheckForDisabledCollisions; placement is
    /// allowed only while this list is empty.
    /// </summary>
    [SerializeField] protected List<GameObject> _objectsOverlapping = new List<GameObject>(); // Any objects which overlaps with object which will be placed
    #endregion

    #region References
    [Header("References")]
    [SerializeField] protected ItemInfo _info;
    // Below fields serves only for showing whether placing object is possible or not. Used in UI
    [SerializeField] private GameObject _validIndicator;
    [SerializeField] private GameObject _invalidIndicator;
    [SerializeField] private GameObject _directionArrow;
    [SerializeField] private AudioSource _audio;
    /// <summary>
    /// Makes the demolish branch of TryStartDragging refuse with a notification, and makes
    /// DemolishingBlocked true.
    /// </summary>
    [SerializeField] protected bool _notDemolishabled = false;
    /// <summary>
    /// Snappable objects can only be placed while a SnapInformation point is held in _snapping.
    /// </summary>
    [SerializeField] protected bool _snappable = false;
    /// <summary>
    /// Blocks dragging with a tutorial notification and makes AbleToInteract false.
    /// </summary>
    [SerializeField] protected bool _blockedInTutorial = false;
    #endregion

    #region Events
    [Header("Events")]
    [SerializeField] UnityEvent _onPlaced;
    [SerializeField] UnityEvent _onDemolish;
    #endregion

    #region Injections
    /// <summary>
    /// Injected services; Initialize carries [Inject] so it runs once injection is done.
    /// </summary>
    [Inject] protected readonly InputData _input;
    [Inject] protected readonly SignalBus _signalBus;
    [Inject] protected readonly BuildMode _buildMode;
    [Inject] protected readonly GameplaySettings _gameplaySettings;
    [Inject] protected readonly GameDifficulty _gameDifficulty;
    [Inject] protected readonly PlayerInfo _playerInfo;
    [Inject] protected ExpandSystemController _expandSystem;
    [Inject] private readonly FundsManager _funds;
    [Inject] private readonly ItemsFiles _itemsFiles;
    [Inject] private readonly AudioClipDataBase _audioDB;
    [Inject] private readonly Logger _logger;
    #endregion

    /// <summary>
    /// True from StartDragging or DragFromBuildMenu until TryPlace or Cancel ends the drag.
    /// </summary>
    protected bool _isBeingDragged; // when object is in dragging state, it follows a mouse cursor position
    protected Camera _camera;
    /// <summary>
    /// Snap point from the last Snapping collider entered while dragging; cleared when a drag ends
    /// or a snap collider is left.
    /// </summary>
    protected SnapInformation _snapping;

    /// <summary>
    /// World offset from the cursor hit point to the object's position, kept through the whole
    /// drag.
    /// </summary>
    protected Vector3 _dragOffset;
    /// <summary>
    /// Horizontal plane at ground level, built in Start, that the cursor ray is cast onto.
    /// </summary>
    protected Plane _plane;

    protected PlaceableColliderManager _colliderManager;

    // Serves to differentiate between canceling new Placeable object and canceling existing placeable that is changing its position.
    private bool _beingSpawned;

    /// <summary>
    /// Transform captured when a drag starts, restored when a move fails or is cancelled.
    /// </summary>
    private Vector3 _originalPosition;
    private Quaternion _originalRotation;
    private Vector3 _originalScale;

    /// <summary>
    /// Caches the last renderer state so ToggleAllRenderers skips the child search when nothing
    /// changes.
    /// </summary>
    private bool _renderersEnabled = true;

    private bool _draggable = true;
    public bool Draggable { get { return _draggable; } set { _draggable = value; } }
    public ItemInfo Info => _info;
    public bool IsHighlighted { get; private set; }
    public bool IsBeingDragged => _isBeingDragged;
    /// <summary>
    /// Reading Key when it is unset stores a fresh GUID, so later reads return the same value until
    /// it is set again.
    /// </summary>
    public string Key { get => string.IsNullOrEmpty(_key) ? _key = System.Guid.NewGuid().ToString() : _key; set => _key = value; }

    /// <summary>
    /// Price passed in from the build menu; zero makes TryPlace work out BuildingCurrentCost at
    /// placement time.
    /// </summary>
    private int _currCost;

    protected PassDebugInfoEvent _logInfo = new PassDebugInfoEvent();

    [Inject]
    public void Initialize()
    {
        _colliderManager = GetComponent<PlaceableColliderManager>();
    }

    /// <summary>
    /// Static items skip camera and plane setup, and Update and FixedUpdate return early for them,
    /// so these fields are only used by movable items.
    /// </summary>
    protected virtual void Start()
    {
        if (_info.IsStatic)
        {
            return;
        }

        _camera = Camera.main;
        _directionArrow.SetActive(false);
        _plane = new Plane(Vector3.up, Constants.GroundLevel);
        _originalScale = transform.localScale;
    }
    
    /// <summary>
    /// Order matters: TryPlace runs before TryStartDragging, so the press that starts a drag is not
    /// also taken as the drop, and a release in a later frame can complete it.
    /// </summary>
    private void Update()
    {
        if (_info.IsStatic) return;

        TryPlace();
        TryRotate();
        MovePosition();
        TryStartDragging();
        TryCancel();

        UpdateIndicators();
    }

    /// <summary>
    /// While dragging, overlaps are refreshed every physics step so the indicators and CanPlace
    /// follow the moving object.
    /// </summary>
    private void FixedUpdate()
    {
        if (_info.IsStatic) return;
        if (!_isBeingDragged) { return; }
        _colliderManager.ProcessCollision();
    }
    
    /// <summary>
    /// Subscriptions are paired with OnDisable; a disabled object stops reacting to cancel and
    /// prepare signals.
    /// </summary>
    protected virtual void OnEnable()
    {
        _signalBus.Subscribe<PlaceableDragEvent>(OnDragging);
        _signalBus.Subscribe<PreparePlaceableToUseEvent>(PrepareToUse);
        _signalBus.Subscribe<CancelDragEvent>(Cancel);
    }

    protected virtual void OnDisable()
    {
        _signalBus.Unsubscribe<PlaceableDragEvent>(OnDragging);
        _signalBus.Unsubscribe<PreparePlaceableToUseEvent>(PrepareToUse);
        _signalBus.Unsubscribe<CancelDragEvent>(Cancel);
    }

    /// <summary>
    /// Any PreparePlaceableToUseEvent makes each enabled Placeable fire its own drag event flagged
    /// PrepareToUse, without starting a drag.
    /// </summary>
    public virtual void PrepareToUse()
    {
        _signalBus.Fire(new PlaceableDragEvent { IsBeingDragged = false, Placable = this, PrepareToUse = true });
    }
    /// <summary>
    /// Mirrors the checks in TryStartDragging without firing notifications; the demolish check only
    /// counts while build mode is demolishing.
    /// </summary>
    public bool AbleToInteract()
    {
        if (_blockedInTutorial) return false;
        if (!NoBlockingElementsInside()) return false;
        if (DemolishingBlocked() && _buildMode.Demolishing) return false;
        if (DoAnimalsBlockMove(false)) return false;
        if (!_draggable) return false;
        return true;
    }

    public virtual void ShowTooltip()
    {
        _signalBus.Fire(new PlaceableHighlightedEvent { HighlightedPlaceable = this });
    }

    /// <summary>
    /// AbleToInteract is evaluated twice, once per indicator, and both calls read the same state.
    /// </summary>
    public void Highlight()
    {
        ShowTooltip();
        
        _validIndicator.SetActive(AbleToInteract());
        _invalidIndicator.SetActive(!AbleToInteract());
        IsHighlighted = true;
    }

    public void SetInvalid()
    {
        _validIndicator.SetActive(false);
        _invalidIndicator.SetActive(true);
    }
    
    /// <summary>
    /// The lost-focus signal is fired even when indicators are missing, but IsHighlighted is only
    /// cleared after both indicators are found.
    /// </summary>
    public void Unhighlight()
    {
        _signalBus.Fire(new HighlightLostFocusEvent());
        if(_validIndicator == null) return;
        if(_invalidIndicator == null) return;
        _validIndicator.SetActive(false);
        _invalidIndicator.SetActive(false);
        IsHighlighted = false;
    }
    
    /// <summary>
    /// Starts dragging a newly bought object; _beingSpawned makes a cancel destroy it and a
    /// successful drop charge _currCost.
    /// </summary>
    public virtual void DragFromBuildMenu(int cost)
    {
        _beingSpawned = true;
        _isBeingDragged = true;
        _logger.Log(LogType.Log, nameof(Placeable), this, "New object \"" + Info.name + "\" dragging STARTED");
        _buildMode.IsDragging = true;

        _originalPosition = transform.position;
        _originalRotation = transform.rotation;
        _originalScale = transform.localScale;

        _currCost = cost;

        // Lets the Locations accept objects for the duration of the drag; DonePlacing and Cancel
        // switch it back off.
        ToggleAbleToPutItemsToWarehouse(true);

        _dragOffset = Vector3.zero; // Vector3.zero means that object will stick to cursor when being dragged
    }
 
    /// <summary>
    /// With FunctionUIHeld, each press turns by 15 degrees and the angle is then forced onto the
    /// 15-degree grid; otherwise the object turns smoothly with RotateUI input.
    /// </summary>
    protected virtual void TryRotate()
    {
        if (!_isBeingDragged)
        {
            return;
        }

        if (_input.FunctionUIHeld)
        {
            if (_input.RotateUILeftPressed)
            {
                transform.Rotate(Vector3.up, 15);
            }
            else if (_input.RotateUIRightPressed)
            {
                transform.Rotate(Vector3.up, -15);
            }

            // Quantises yaw: 37 degrees gives 37 / -15 = -2.47, truncated to -2, times -15 = 30
            // degrees, so positive angles fall to the lower multiple of 15.
            transform.localRotation = Quaternion.Euler(
                0f,
                -15 * (int)(Mathf.Round(transform.localRotation.eulerAngles.y) / -15),
                0);
        }
        else
        {
            transform.Rotate(Vector3.up, -_rotateSpeed * _input.RotateUI * Time.deltaTime);
        }

        // A snap point overrides the rotation chosen above.
        if (_snappable && _snapping != null)
        {
            transform.rotation = _snapping.GetRotation(transform.position, transform.rotation);
        }
    }

    /// <summary>
    /// Builds a numbered list of overlapping object names for the log, such as "1. Wall".
    /// </summary>
    private string GetOverlappingObjectsForLog(List<GameObject> list)
    {
        if (list == null) return "List is empty";


        string ret = "Overlapping objects:";


        for (int i = 0; i < _objectsOverlapping.Count; i++)
        {
            string tmpName = "COULDN'T GET THE NAME OF THIS OVERLAPPING OBJECT";

            if (_objectsOverlapping[i].name != null)
            {
                tmpName = _objectsOverlapping[i].name;
            }
            ret += string.Format("\n{0}. {1}", i + 1, tmpName);
        }

        return ret;
    }
    
    /// <summary>
    /// Runs on a press or a release of the interaction input while dragging; the overlap check is
    /// refreshed first so the decision uses current contacts.
    /// </summary>
    private void TryPlace()
    {
        if (!_isBeingDragged) return;

        if (!_input.InteractionUIPressed && !_input.InteractionUIReleased)
        {
            return;
        }

        _colliderManager.ProcessCollision();

        if (!CanPlace())
        {
            // A new object that cannot be placed stays attached to the cursor and only plays a
            // sound, so the player can keep moving it.
            if (_beingSpawned)
            {
                _audio.clip = _audioDB.GetClip(SoundID.Build_CantPlace);
                _audio.Play();

                _logger.Log(LogType.Log, nameof(Placeable), this,
                    string.Format("Can't place new object \"{0}\" - {1} objects overlapping.", Info.name, _objectsOverlapping.Count),
                    GetOverlappingObjectsForLog(_objectsOverlapping));
                return;
            }

            // An existing object that cannot be moved returns to where it was picked up and the
            // drag ends.
            transform.position = _originalPosition;
            transform.rotation = _originalRotation;
            transform.localScale = _originalScale;
            _isBeingDragged = false;
            DonePlacing(false);
            _logger.Log(LogType.Log, nameof(Placeable), this, "Existing object \"" + Info.name + "\" dragging STOPPED - object CANNOT BE MOVED to the indicated position.");
            _buildMode.IsDragging = false;
            _snapping = null;

            _signalBus.Fire(new PlaceableDragEvent { IsBeingDragged = false, Placable = this });
            _logger.Log(LogType.Log, nameof(Placeable), this,
                string.Format("Can't MOVE existing object \"{0}\" - {1} objects overlaping.", Info.name, _objectsOverlapping.Count),
                GetOverlappingObjectsForLog(_objectsOverlapping));
            return;
        }

        // While the dragged object is hidden, a valid drop is not completed and the drag stays
        // active.
        if (_buildMode.HideDraggingObject) return;

        if (_beingSpawned)
        {
            // A cost of 0 from the build menu falls back to the computed current cost.
            if(_currCost == 0)
            {
                _currCost = BuildingCurrentCost();
            }
            _funds.Buy(_currCost);
            _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.BuildingBuilt, Id = _info.ID });
            _logger.Log(LogType.Log, nameof(Placeable), this, "New object \"" + Info.name + "\" PLACED successfully.");
        }
        else
        {
            _logger.Log(LogType.Log, nameof(Placeable), this, "Existing object \"" + Info.name + "\" MOVED successfully.");
        }

        _signalBus.Fire(new PlaceableDragEvent { IsBeingDragged = false, Placable = this });

        _onPlaced?.Invoke();
        _isBeingDragged = false;
        // Undoes any scale changed during the drag; _snapping is cleared so the next drag starts
        // without a snap point.
        transform.localScale = _originalScale;
        _logger.Log(LogType.Log, nameof(Placeable), this, "Existing object \"" + Info.name + "\" dragging STOPPED - object CAN BE MOVED to the indicated position.");
        _buildMode.IsDragging = false;
        _beingSpawned = false;
        _snapping = null;
        DonePlacing(true);
    }

    /// <summary>
    /// Each branch below returns early; in demolish mode no drag starts and the player is either
    /// refused with a reason or asked to confirm demolition.
    /// </summary>
    protected virtual void TryStartDragging()
    {
        if (ShouldSkipDragging()) return;

        // Drops destroyed or inactive objects from the overlap list before anything else reads it.
        CheckForDisabledCollisions();

        if (!_draggable) return;

        // Youre running a tutor?
        if (_blockedInTutorial)
        {
            if (_input.InteractionUIPressed)
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantMovePlaceableInTutorial));
            }
            return;
        }

        if (!NoBlockingElementsInside())
        {
            if (_input.InteractionUIPressed)
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantMovePlaceableWithAnimals));

            }
            return;
        }

        if (_buildMode.Demolishing)
        {
            if (_gameplaySettings.BlockDemolishing)
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantDemolishDuringMission));
                return;
            }

            // Are you tryining to demolish Computer Location?
            if (_playerInfo.LocationChecker.Location != null && _playerInfo.LocationChecker.Location.MyRootObj == gameObject)
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantDemolishBuildingWithComputer));
                return;
            }

            // Can you dmolish this object?
            if (_notDemolishabled)
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantDemolish));
                return;
            }

            // Animals are blocking demolishion
            if (DoAnimalsBlockDemolishion())
            {
                _logger.Log(LogType.Log, nameof(Placeable), this, "DEMOLITION of \"" + Info.name + "\" is BLOCKED by an animal");
                return;
            }
            // Demolish only runs if the player confirms; the negative action does nothing.
            _signalBus.Fire(new CreateNotificationEvent()
            {
                TitleKey = TranslationKeys.AskToDemolishTitle,
                NotificationKey = TranslationKeys.AskToDemolish,
                PositiveAction = Demolish,
                NegativeAction = () => { }
            });
            return;
        }
        
        // Animals are blocking movement
        if (DoAnimalsBlockMove())
        {
            _logger.Log(LogType.Log, nameof(Placeable), this, "DRAGGING of \"" + Info.name + "\" is BLOCKED by an animal");
            return;
        }


        // The cursor ray gives StartDragging the grab point used for the drag offset.
        var ray = _camera.ScreenPointToRay(_input.CursorPositionUI);
        StartDragging(ray);

        _signalBus.Fire(new PlaceableDragEvent { IsBeingDragged = true, Placable = this });
    }
    #region demolishAndMovingConditions
    /// <summary>
    /// Always false here; subclasses can override it to block demolition.
    /// </summary>
    public virtual bool DoAnimalsBlockDemolishion(bool notification = true)
    {
        return false;
    }
    /// <summary>
    /// True as soon as any Location has an animal among its direct children.
    /// </summary>
    public virtual bool DoAnimalsBlockMove(bool notification = true)
    {
        foreach (Location location in Locations) if (DoAnimalsBlockMove(location, notification)) return true;
        return false;
    }
    /// <summary>
    /// Only direct children of ItemsParent are checked, not deeper descendants.
    /// </summary>
    private bool DoAnimalsBlockMove(Location location, bool notification = true)
    {//fire signal when there is an animal in child
        for (int i = 0; i < location.ItemsParent.childCount; i++)
        {
            if (location.ItemsParent.GetChild(i).CompareTag(Tags.Animal))
            {
                if (notification) _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantDemolishNotEnoughCages));
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// The refund uses the cost at the moment of demolition, so a furnished building returns a
    /// share of its furnishings too.
    /// </summary>
    protected virtual void Demolish()
    {
        _signalBus.Fire(new DemolishEvent { Placable = this });
        _funds.Refund(Mathf.RoundToInt(BuildingCurrentCost() * _sellMultiplier));
        _onDemolish?.Invoke();
        _buildMode.Sold();
        // Unity delays Destroy until the end of the frame, so Info is still readable for the log
        // line below.
        Destroy(gameObject);
        _logger.Log(LogType.Log, nameof(Placeable), this, string.Format("Object \"{0}\" (ID: {1}) SOLD/DEMOLISHED", Info.name, Info.ID));
        _signalBus.Fire(new HighlightLostFocusEvent());
    }
    /// <summary>
    /// Null or empty input does nothing; each listed Interactable has its whole GameObject
    /// destroyed.
    /// </summary>
    protected void DemolishInteractables(List<Interactable> interactablesInThisPlaceable = null)
    {
        if (interactablesInThisPlaceable == null || interactablesInThisPlaceable.Count <= 0) return;

        foreach (var item in interactablesInThisPlaceable)
        {
            Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// Shared end of a successful or failed drop: warehouse input off, renderers and NavMesh
    /// obstacles back on, highlight removed.
    /// </summary>
    protected virtual void DonePlacing(bool success)
    {
        ToggleAbleToPutItemsToWarehouse(false);
        ToggleAllRenderers(true);
        ToggleNavMashObstacles(true);
        Unhighlight();
    }

    /// <summary>
    /// Dragging starts only on a fresh press over this highlighted object while not already
    /// dragging and not over a UI element.
    /// </summary>
    protected bool ShouldSkipDragging()
    {
        if (_isBeingDragged)
        {
            return true;
        }

        if (!IsHighlighted)
        {
            return true;
        }

        if (!_input.InteractionUIPressed)
        {
            return true;
        }

        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            return true;
        }
        return false;
    }
    #endregion
    /// <summary>
    /// NavMesh obstacles are disabled while moving so the object does not carve the NavMesh at
    /// intermediate positions.
    /// </summary>
    protected virtual void StartDragging(Ray ray)
    {
        ToggleNavMashObstacles(false);

        _logger.Log(LogType.Log, nameof(Placeable), this, "Existing object \"" + Info.name + "\" dragging STARTED.");
        _isBeingDragged = true;
        _buildMode.IsDragging = true;
        _originalPosition = transform.position;
        _originalRotation = transform.rotation;

        ToggleAbleToPutItemsToWarehouse(true);

        // Keeps the grab point: an object at (5,0,5) grabbed where the ray hits (4,0,6) gets
        // offset (1,0,-1) and keeps that offset from the cursor.
        if(_plane.Raycast(ray, out float enter))
        {
            _dragOffset = transform.position - ray.GetPoint(enter);
        }
        else
        {
            _dragOffset = Vector3.zero;
        }

    }

    /// <summary>
    /// Applies to every NavMeshObstacle on this object and its children.
    /// </summary>
    protected void ToggleNavMashObstacles(bool enable)
    {
        var allNavMeshObstacles = GetComponentsInChildren<NavMeshObstacle>();
        foreach (NavMeshObstacle item in allNavMeshObstacles)
        {
            item.enabled = enable;
        }
    }

    /// <summary>
    /// Triggered by TryCancel or a CancelDragEvent; does nothing when not dragging.
    /// </summary>
    private void Cancel()
    {
        if (!_isBeingDragged) { return; }

        _signalBus.Fire(new PlaceableDragEvent { IsBeingDragged = false, Placable = this, IsCanceling = true });

        // New objects are removed outright; existing ones go back to their starting transform.
        if (_beingSpawned)
        {
            Destroy(gameObject);
        }
        else
        {
            transform.position = _originalPosition;
            transform.rotation = _originalRotation;
            transform.localScale = _originalScale;

            // In build mode, NavMeshObstacles are disabled at this point. Attach NavMeshObstacle to working animals when starting a MissionMode
            // was causing a crash in this case. Bringing it here back helped.
            ToggleNavMashObstacles(true);
        }

        _logger.Log(LogType.Log, nameof(Placeable), this, "Object \"" + Info.name + "\" dragging STOPPED - action was CANCELLED.");
        _isBeingDragged = false;
        _buildMode.IsDragging = false;
        _beingSpawned = false;
        _snapping = null;

        Unhighlight();

        ToggleAbleToPutItemsToWarehouse(false);

    }

    /// <summary>
    /// Either the exit input or the secondary interaction input cancels, unless the dragged object
    /// is hidden.
    /// </summary>
    private void TryCancel()
    {
        bool executeKey = _input.ExitUIPressed;
        bool distructKey = _input.InteractionSecondaryUIPressed;

        if (!executeKey && !distructKey) return;
        if (_buildMode.HideDraggingObject) return;
        Cancel();
    }

    /// <summary>
    /// Grid snapping is applied after following the cursor, so it overrides the cursor position
    /// while FunctionUIHeld is down.
    /// </summary>
    public virtual void MovePosition()
    {
        if (!_isBeingDragged) { return; }

        if (!NoBlockingElementsInside()) return;

        TryMove();

        SnapToGrid();
    }

    /// <summary>
    /// If the cursor ray misses the ground plane, the object stays where it is this frame.
    /// </summary>
    protected virtual void TryMove()
    {
        if (_input == null) return;
        if (_camera == null) return;
        var ray = _camera.ScreenPointToRay(_input.CursorPositionUI);

        // Move where mouse is on the y plane
        if (!_plane.Raycast(ray, out float enter)) { return; }

        Vector3 position = ray.GetPoint(enter) + _dragOffset;

        // Snapping
        if (_snappable && _snapping != null)
        {
            // A snap point replaces the cursor position with its closest point.
            position = _snapping.GetClosesPoint(position);
        }

        transform.position = position;
    }

    /// <summary>
    /// Rounds X and Z to the nearest cell: with a cell size of 0.5, x = 3.3 becomes RoundToInt(6.6)
    /// * 0.5 = 3.5; Y is left unchanged.
    /// </summary>
    private void SnapToGrid()
    {
        if (!_input.FunctionUIHeld) { return; }

        if (!_isBeingDragged) { return; }

        var pos = transform.position;

        var normalizedX = Mathf.RoundToInt(pos.x / _snapGridResolution);
        pos.x = normalizedX * _snapGridResolution;

        var normalizedZ = Mathf.RoundToInt(pos.z / _snapGridResolution);
        pos.z = normalizedZ * _snapGridResolution;

        transform.position = pos;
    }

    /// <summary>
    /// During a drag the indicators show CanPlace; outside a drag only the arrow is hidden and
    /// highlight controls the indicators.
    /// </summary>
    private void UpdateIndicators()
    {
        if (!_isBeingDragged)
        {
            if (_directionArrow != null)
            {
                _directionArrow.SetActive(false);
            }
            return;
        }

        bool canPlace = CanPlace();

        if (_directionArrow != null)
        {
            _directionArrow.SetActive(true);
        }

        if (_validIndicator != null)
        {
            _validIndicator.SetActive(canPlace);
        }

        if (_invalidIndicator != null)
        {
            _invalidIndicator.SetActive(!canPlace);
        }
    }

    private void OnDragging(PlaceableDragEvent dragEvent)
    {
    }

    /// <summary>
    /// Maps the current position to a shelter name and asks ItemInfo whether that shelter is the
    /// one this item belongs in.
    /// </summary>
    protected bool IsInDestinedShelter()
    {
        ShelterName currentShelter = _expandSystem.GetShelterNameFromPosition(transform.position);
        return _info.IsInDestinedShelter(currentShelter);
    }

    /// <summary>
    /// Called by the collider manager for contacts; entered is true on enter and false on exit.
    /// </summary>
    public virtual void ProcessCollisions(Collider other, bool entered)
    {
        // Only Room and Wall colliders count as overlaps; snap points are handled separately and
        // everything else is ignored.
        if (!other.gameObject.CompareTag(Tags.Room) && !other.gameObject.CompareTag(Tags.Wall) && !other.gameObject.CompareTag(Tags.Snapping)) { return; }
        // Colliders that belong to this object's own hierarchy are treated as exits, so they are
        // never counted as overlaps.
        if (other.transform.IsChildOf(transform)) entered = false;
        if (other.gameObject == gameObject) return;
        if (other.gameObject.CompareTag(Tags.Snapping) && !_snappable) return;
        if (entered)
        {
            // Snapping colliders are never added to the overlap list; repeated enters of the same
            // object are stored once.
            if (!_objectsOverlapping.Contains(other.gameObject) && !other.gameObject.CompareTag(Tags.Snapping))
            {
                _objectsOverlapping.Add(other.gameObject);
            }
        }
        else
        {
            _objectsOverlapping.Remove(other.gameObject);
        }


        // only when moving already placed placeable you should snap it
        if (_isBeingDragged && _snappable && entered && other.gameObject.CompareTag(Tags.Snapping))
        {
            _snapping = other.gameObject.GetComponent<SnapInformation>();
            return;
        }

        if (_snappable && other.gameObject.CompareTag(Tags.Snapping))
        {
            _snapping = null;
        }
    }

    /// <summary>
    /// Snappable objects need a current snap point; all objects need an empty overlap list.
    /// </summary>
    protected virtual bool CanPlace()
    {
        if (_snappable && _snapping == null)
        {
            return false;
        }

        return _objectsOverlapping.Count == 0;
    }

    public bool CanBePlaced()
    {
        return CanPlace();
    }

    /// <summary>
    /// True only if no Location has a non-draggable Placeable or an animal among its direct
    /// children.
    /// </summary>
    protected virtual bool NoBlockingElementsInside()
    {
        foreach (Location location in Locations) if (!NoBlockingElementsInside(location)) return false;
        return true;
    }

    private bool NoBlockingElementsInside(Location location)
    {//test child for blocking elements
        for (int i = 0; i < location.ItemsParent.childCount; i++)
        {
            Placeable p = location.ItemsParent.transform.GetChild(i).GetComponent<Placeable>();
            if (location.ItemsParent.transform.GetChild(i) == null)
            {
                _logger.Log(LogType.Error, nameof(Placeable), this, "Found missing child in " + name);
                continue;
            }
            if (p != null && p.Draggable == false)
            {
                return false;
            }
            if (location.ItemsParent.transform.GetChild(i).CompareTag(Tags.Animal))
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Same checks as the demolish branch of TryStartDragging, except the mission-wide
    /// BlockDemolishing setting, and without notifications.
    /// </summary>
    private bool DemolishingBlocked()
    {
        if (DoAnimalsBlockDemolishion(false)) return true;
        if (_playerInfo.LocationChecker.Location != null && _playerInfo.LocationChecker.Location.MyRootObj == gameObject) return true;
        if (_notDemolishabled) return true;
        return false;
    }
    private int GetFurnitureTotalCost()
    {
        int totalFurnitureCost = 0;

        foreach (Location location in Locations) totalFurnitureCost += GetFurnitureCost(location);

        return totalFurnitureCost;
    }
    /// <summary>
    /// Sums ItemInfo costs of Furniture under ItemsParent; GetComponentsInChildren also searches
    /// ItemsParent itself and skips inactive objects.
    /// </summary>
    private int GetFurnitureCost(Location location)
    {
        int furnitureCost = 0;

        foreach (Furniture furniture in location.ItemsParent.GetComponentsInChildren<Furniture>())
            furnitureCost += furniture.Info.Cost;

        return furnitureCost;
    }
    private int GetInteractablesTotalCost(ItemsFiles itemsFiles)
    {
        int interactablesCost = 0;

        foreach (Location location in Locations) interactablesCost += GetInteractablesTotalCost(location, itemsFiles);

        return interactablesCost;
    }
    /// <summary>
    /// Costs come from the item catalogue by ID; interactables without ItemInfo or with an unknown
    /// ID add nothing.
    /// </summary>
    private int GetInteractablesTotalCost(Location location, ItemsFiles itemsFiles)
    {
        int interactablesCost = 0;

        foreach (Interactable interactable in location.ItemsParent.GetComponentsInChildren<Interactable>())
        {
            ItemInfo itemInfo = interactable.GetComponent<ItemInfo>();

            if (itemInfo == null) continue;

            Item item = itemsFiles.GetItem(itemInfo.ID);
            if (item != null) interactablesCost += item.Cost;
        }

        return interactablesCost;
    }

    /// <summary>
    /// Uses the injected catalogue, the build-mode furnished flag and the difficulty price
    /// multiplier.
    /// </summary>
    public int BuildingCurrentCost()
    {
        return BuildingCurrentCost(_itemsFiles, _buildMode.FurnishedBuildings, _gameDifficulty.PriceMultiplier, false);
    }

    /// <summary>
    /// Example: own cost 100, furnished, furniture 40 and interactables 10 give 150; a multiplier
    /// of 1.2 gives 180.
    /// </summary>
    public int BuildingCurrentCost(ItemsFiles itemsFiles, bool buildingsFurnished, float priceMultiplier, bool recount = true)
    {
        int cost = _info.Cost;

        if (buildingsFurnished)
        {
            cost += GetFurnitureTotalCost();
            cost += GetInteractablesTotalCost(itemsFiles);
        }

        return Mathf.RoundToInt(cost * priceMultiplier);
    }

    public int GetItemSellCost()
    {
        return Mathf.RoundToInt(BuildingCurrentCost() * _sellMultiplier);
    }
    /// <summary>
    /// Walks backwards so removing an entry does not shift entries not yet visited.
    /// </summary>
    protected void CheckForDisabledCollisions()
    {
        if (_objectsOverlapping == null) { return; }

        for (int i = _objectsOverlapping.Count - 1; i >= 0; i--)
        {
            GameObject obj = _objectsOverlapping[i];
            if (obj == null || !obj.activeInHierarchy)
            {
                _objectsOverlapping.Remove(obj);
            }
        }
    }

    /// <summary>
    /// Affects every Renderer on this object and its children.
    /// </summary>
    public void ToggleAllRenderers(bool enable)
    {
        if (_renderersEnabled == enable) return;

        _renderersEnabled = enable;

        var allRenderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in allRenderers)
        {
            renderer.enabled = enable;
        }
    }

    private void ToggleAbleToPutItemsToWarehouse(bool enable)
    {
        // Warehouses, which are called Locations in code, have only one listening surface, 
        // but they consist of two colliders with Room tag. According to this, two colliders
        // must be processed here.
        if (Locations == null) return;
        foreach (Location location in Locations)
        {
            location.AbleToPutObjectsToBuilding = enable;
        }
    }

    /// <summary>
    /// Interface member with no effect here; AbleToHighlight below always allows highlighting.
    /// </summary>
    public void Click() { }

    public bool AbleToHighlight()
    {
        return true;
    }
}
