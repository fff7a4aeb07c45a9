/*
 * Runs build mode: switching it on and off from a computer, highlighting and clicking the
 * selectable object under the cursor, buying items into a drag, and keeping the camera inside the
 * current shelter's bounds. State changes go out as SignalBus events. The class also listens to
 * several of them, including its own BuildModeChangedEvent, so an outside Off request ends in
 * LeaveBuildMode. Entering and leaving both go through ToggleBuildMode, and leaving also needs the
 * computer stored on entry. Hover selection runs in FixedUpdate; input, the money label and hiding
 * a dragged item over UI run in Update.
 */
using System;
using System.Collections;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Zenject;

public class BuildMode : MonoBehaviour
{
    [SerializeField] private LayerMask _buildingLayer = -1;
    [SerializeField] private LayerMask _furnitureLayer = -1;
    [SerializeField] private LayerMask _decorationLayer = -1;

    [SerializeField] private LocalizationParamsManager _moneyParam = default;
    [SerializeField] private Animator _animator = default;
    [SerializeField] private AudioSource _audio = default;
    [SerializeField] private Transform _cameraPivot = default;
    [SerializeField] private BuildModeCameraController _cameraController = default;

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly FundsManager _funds = default;
    [Inject] private readonly InputData _input = default;
    [Inject] private readonly AudioClipDataBase _audioClipDataBase = default;
    [Inject] private readonly DiContainer _diContainer = default;
    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager = default;
    [Inject] private readonly ExpandSystemController _expandSystem = default;
    [Inject] private readonly Logger _logger = default;

    /// <summary>
    /// Only Off and Furnishing are assigned in this class, and every check compares against Off, so
    /// any other value counts as on.
    /// </summary>
    private BuildModeState _buildModeState = BuildModeState.Off;
    public bool FurnishedBuildings { get; private set; }
    public bool Demolishing { get; private set; }
    public bool IsDragging { get; set; }
    public bool HideDraggingObject { get => IsHiddingDraggedObject(); }
    public bool BuildModeEnabled => _buildModeState != BuildModeState.Off;
    private ComputerManager _computer;
    public ComputerManager ComputerInUse => _computer;
    public BuildModeState BuildModeState => _buildModeState;
    public ShelterName CurrentShelter => _currentShelter;

    private Camera _camera;
    /// <summary>
    /// Fixed buffer for RaycastNonAlloc, so at most ten hits under the cursor are considered in
    /// each selection pass.
    /// </summary>
    private readonly RaycastHit[] _hits = new RaycastHit[10];
    private IBuildModeSelectable _overObject;
    private ItemInfo _draggedObject;
    /// <summary>
    /// Starts as every layer (-1) and is narrowed to the three configured layers in Start.
    /// </summary>
    private LayerMask _selectableLayer = -1;
    private bool _disabledEsc;
    private Wall _selectedWall;
    private ShelterName _currentShelter;

    private readonly int Show = Animator.StringToHash("Show");
    private readonly int Hide = Animator.StringToHash("Hide");


    private void Start()
    {
        if (_animator == null)
        {
            _animator = FindObjectOfType<BuildModeMenuInstaller>().GetComponent<Animator>();
        }
        _camera = Camera.main;
        FurnishedBuildings = true;
        Demolishing = false;
        // With no saved game, preparation runs from PrepareToUseNextFrame. With a save, the
        // LoadingCompletedEvent subscription calls PrepareToUse instead.
        if (!_saveLoadGameManager.IsGameSaved())
        {
            StartCoroutine(PrepareToUseNextFrame());
        }
        _selectableLayer = _buildingLayer | _furnitureLayer | _decorationLayer;
    }

    private void Update()
    {
        ProcessInput();
        UpdateLabels();
        HideDraggedObjectOverUI();
    }

    private void FixedUpdate()
    {
        TrySelect();
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<ToggleFurnishedBuildingsEvent>(ToggleFurnishedBuildings);
        _signalBus.Subscribe<ToggleDemolishingEvent>(ToggleDemolishing);
        _signalBus.Subscribe<PlaceableDragEvent>(OnPlaceableDragEvent);
        _signalBus.Subscribe<BuildModeChangedEvent>(OnBuildModeChanged);
        _signalBus.Subscribe<PauseEvent>(ToggleEsc);
        // Two handlers share LoadingCompletedEvent: placeables are prepared, and a frame later an
        // Off event closes build mode if it is still on.
        _signalBus.Subscribe<LoadingCompletedEvent>(PrepareToUse);
        _signalBus.Subscribe<LoadingCompletedEvent>(ReconfirmBuildModeIsOff);
        _signalBus.Subscribe<BoughtAreaExpansionEvent>(UpdateCameraBounds);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<ToggleFurnishedBuildingsEvent>(ToggleFurnishedBuildings);
        _signalBus.Unsubscribe<ToggleDemolishingEvent>(ToggleDemolishing);
        _signalBus.Unsubscribe<PlaceableDragEvent>(OnPlaceableDragEvent);
        _signalBus.Unsubscribe<BuildModeChangedEvent>(OnBuildModeChanged);
        _signalBus.Unsubscribe<PauseEvent>(ToggleEsc);
        _signalBus.Unsubscribe<LoadingCompletedEvent>(PrepareToUse);
        _signalBus.Unsubscribe<LoadingCompletedEvent>(ReconfirmBuildModeIsOff);
        _signalBus.Unsubscribe<BoughtAreaExpansionEvent>(UpdateCameraBounds);
    }

    /// <summary>
    /// Waits one frame, then prepares placeables and announces that build mode is off, with
    /// SoundOff set.
    /// </summary>
    private IEnumerator PrepareToUseNextFrame()
    {
        yield return null;
        PrepareToUse();
        _signalBus.Fire(new BuildModeChangedEvent { Mode = BuildModeState.Off, SoundOff = true });
    }

    /// <summary>
    /// Spawns the prefab through the DI container where the cursor ray meets a horizontal plane
    /// built from Constants.GroundLevel, then hands it the cost and starts its drag. An item
    /// already being dragged is cancelled first. If the ray never meets the plane, nothing is
    /// spawned.
    /// </summary>
    public void Buy(Placeable itemToBuy, int cost)
    {
        if (_draggedObject != null)
        {
            _signalBus.Fire(new CancelDragEvent());
        }
        Ray ray = _camera.ScreenPointToRay(_input.CursorPositionUI);
        Plane plane = new Plane(Vector3.up, Constants.GroundLevel);

        if (!plane.Raycast(ray, out float distance))
        {
            return;
        }
        Vector3 mouseHit = ray.GetPoint(distance);
        Placeable go = _diContainer.InstantiatePrefab(itemToBuy, mouseHit, default, null).GetComponent<Placeable>();
        if (go != null)
        {
            go.DragFromBuildMenu(cost);
            IsDragging = true;
        }
    }

    private void ReconfirmBuildModeIsOff()
    {
        StartCoroutine(ReconfirmBuildModeIsOffNextFrame());
    }

    private IEnumerator ReconfirmBuildModeIsOffNextFrame()
    {
        yield return 0;
        _signalBus.Fire(new BuildModeChangedEvent { Mode = BuildModeState.Off });
    }

    /// <summary>
    /// Flips the state between Off and Furnishing and does nothing while the component is disabled.
    /// The state changes before BuildModeChangedEvent fires, so OnBuildModeChanged sees the new
    /// value: on entry the event carries Furnishing and is ignored, and on exit the state is
    /// already Off, so LeaveBuildMode is not re-entered. The computer passed in replaces the stored
    /// one. When it is present, its shelter sets the camera bounds and the camera is recentred.
    /// </summary>
    public void ToggleBuildMode(ComputerManager computer = null)
    {
        if (!enabled)
        {
            return;
        }

        DisableOverHighlight();

        _buildModeState = _buildModeState == BuildModeState.Off ? BuildModeState.Furnishing : BuildModeState.Off;

        if (_buildModeState == BuildModeState.Off)
        {
            _logger.Log(LogType.Log, "Build Mode", this, $"Build Mode DISABLED");
            StopCoroutine(CheckActionMap());
            _signalBus.Fire(new LockToolTipsEvent() { Locked = false });
        }

        _signalBus.Fire(new BuildModeChangedEvent { Mode = _buildModeState == BuildModeState.Off ? BuildModeState.Off : BuildModeState.Furnishing });
        _signalBus.Fire(new BlockPlayerEvent(_buildModeState != BuildModeState.Off, this));
        StartCoroutine(LateDisableCursor());


        _animator.SetTrigger(_buildModeState != BuildModeState.Off ? Show : Hide);

        if (computer != null)
        {
            _currentShelter = computer.GetItemInfo().LocationChecker.ShelterName;
            UpdateCameraBounds(true);
        }

        if (_buildModeState != BuildModeState.Off)
        {
            _logger.Log(LogType.Log, "Build Mode", this, $"Build Mode ENABLED");
            StartCoroutine(CheckActionMap());
            _signalBus.Fire(new LockToolTipsEvent() { Locked = true });
        }

        _animator.SetTrigger(_buildModeState != BuildModeState.Off ? Show : Hide);
        _computer = computer;
    }

    /// <summary>
    /// Sets the cursor after 0.1 s using the state at that moment, so two quick toggles leave the
    /// cursor matching the latest state.
    /// </summary>
    IEnumerator LateDisableCursor()
    {
        yield return new WaitForSeconds(0.1f);
        _signalBus.Fire(new ChangeCursorEvent() { Cursor = _buildModeState == BuildModeState.Off ? CursorType.Default : CursorType.BuildMode });
    }

    private void PrepareToUse()
    {
        _signalBus.Fire(new PreparePlaceableToUseEvent());
    }

    /// <summary>
    /// Acts only on an Off request while build mode is on, and routes it through LeaveBuildMode so
    /// the drag is cancelled and the computer released.
    /// </summary>
    private void OnBuildModeChanged(BuildModeChangedEvent buildModeChangedEvent)
    {
        if (_buildModeState == BuildModeState.Off)
        {
            return;
        }
        if (buildModeChangedEvent.Mode != BuildModeState.Off)
        {
            return;
        }

        LeaveBuildMode();
    }

    private void UpdateCameraBounds()
    {
        UpdateCameraBounds(false);
    }

    /// <summary>
    /// With moveToCenter, both the controller and the pivot go to the bounds' centre at y = 0. For
    /// example, X from 10 to 30 and Z from -20 to 0 give (20, 0, -10). The parameterless overload,
    /// used on area expansion, only updates the limits.
    /// </summary>
    private void UpdateCameraBounds(bool moveToCenter)
    {
        Bounds bounds = _expandSystem.GetShelterCurrentBounds(_currentShelter);
        _cameraController.SetBounds(bounds);
        if (!moveToCenter)
        {
            return;
        }
        _cameraController.transform.position = new Vector3((bounds.MinX + bounds.MaxX) / 2, 0, (bounds.MinZ + bounds.MaxZ) / 2);
        _cameraPivot.transform.position = new Vector3((bounds.MinX + bounds.MaxX) / 2, 0, (bounds.MinZ + bounds.MaxZ) / 2);
    }

    /// <summary>
    /// Needs the computer stored by ToggleBuildMode; without it an error is logged and build mode
    /// stays on. Steps run in order: cancel the drag, toggle off with the same computer, undo the
    /// action map change, and only then use and forget the computer.
    /// </summary>
    public void LeaveBuildMode()
    {
        if (!_computer)
        {
            _logger.Log(LogType.Error, "Build Mode", this, $"Missing computer");
            Debug.LogError("Missing computer");
            return;
        }
        _signalBus.Fire(new CancelDragEvent());
        ToggleBuildMode(_computer);
        _signalBus.Fire(new UndoInputActionMapEvent(this));
        _computer.Use();
        _computer = null;
    }



    public void Sold()
    {
        _audio.clip = _audioClipDataBase.GetClip(SoundID.Demolished_Pleceable);
        _audio.Play();
    }

    /// <summary>
    /// Nothing happens while build mode is off or an item is dragged. Pointing at UI clears the
    /// highlight.
    /// </summary>
    private void TrySelect()
    {
        if (_buildModeState == BuildModeState.Off)
        {
            return;
        }

        if (_draggedObject != null)
        {
            return;
        }

        if (EventSystem.current.IsPointerOverGameObject())
        {
            DisableOverHighlight();
            return;
        }

        // RaycastNonAlloc writes only the first n entries, so stale hits from the previous pass
        // are cleared here. Cleared entries have no collider and are filtered out below.
        for (int i = 0; i < _hits.Length; i++)
        {
            _hits[i] = default;
        }

        if (Physics.RaycastNonAlloc(_camera.ScreenPointToRay(_input.CursorPositionUI), _hits, float.PositiveInfinity, _selectableLayer) <= 0)
        {
            DisableOverHighlight();
            return;
        }

        // OrderBy is stable, so each later sort keeps the earlier order among ties. The result is
        // Furniture hits first, then Building hits, then the rest, each group nearest first. For
        // example, a building at 5 and a chair at 8 put the chair before the building.
        RaycastHit[] sortedHits = _hits.Where(h => h.collider != null).OrderBy(h => h.distance).OrderByDescending(h => h.collider.gameObject.layer == LayerMask.NameToLayer("Building")).OrderByDescending(h => h.collider.gameObject.layer == LayerMask.NameToLayer("Furniture")).ToArray();

        // The first hit whose selectable accepts the highlight wins; if none does, the highlight
        // is cleared.
        for (int h = 0; h < sortedHits.Length; h++)
        {
            RaycastHit hitData = sortedHits[h];
            if (TryEnableOverHighlight(hitData))
            {
                return;
            }
        }
        DisableOverHighlight();
    }

    private void DisableOverHighlight()
    {
        if (_overObject == null)
        {
            return;
        }

        _overObject.Unhighlight();
        _overObject = null;
    }

    /// <summary>
    /// Returns true to stop the search when the collider or one of its parents carries a
    /// highlightable selectable. An object that is already highlighted is kept without calling
    /// Highlight again, so this can run every physics step. Otherwise the previous object is
    /// unhighlighted before the new one is highlighted.
    /// </summary>
    private bool TryEnableOverHighlight(RaycastHit hit)
    {
        IBuildModeSelectable component = hit.collider.gameObject.GetComponentInParent<IBuildModeSelectable>();

        if (component == null)
        {
            return false;
        }

        if (component.NotHiglightable)
        {
            return false;
        }

        if (component == _overObject && _overObject.IsHighlighted)
        {
            return true;
        }

        if (!component.AbleToHighlight())
        {
            return false;
        }

        if (_overObject != null)
        {
            DisableOverHighlight();
        }

        _overObject = component;
        _overObject.Highlight();
        return true;
    }

    /// <summary>
    /// A click reaches the hovered object even while exit is blocked. The exit input only cancels
    /// the drag and leaves when no drag or pause blocks it.
    /// </summary>
    private void ProcessInput()
    {
        if (_buildModeState == BuildModeState.Off)
        {
            return;
        }
        if (_input.InteractionUIPressed && _overObject != null && !EventSystem.current.IsPointerOverGameObject())
        {
            _overObject.Click();
        }

        if (_disabledEsc)
        {
            return;
        }

        if (!_input.ExitUIPressed)
        {
            return;
        }

        _signalBus.Fire(new CancelDragEvent());
        LeaveBuildMode();
    }

    private void UpdateLabels()
    {
        if (_buildModeState == BuildModeState.Off)
        {
            return;
        }
        _moneyParam.SetParameterValue(TranslationKeys.AmountKey, $"{_funds.AvailableFunds}", true);
    }
    /// <summary>
    /// Drag start drops the hover highlight and blocks exit. Drag end re-enables exit after 0.01 s
    /// through Invoke, which finds EnableEsc by its name string, so renaming that method stops the
    /// re-enable.
    /// </summary>
    private void OnPlaceableDragEvent(PlaceableDragEvent dragEvent)
    {
        if (_overObject != null && dragEvent.IsBeingDragged)
        {
            DisableOverHighlight();
        }
        _signalBus.Fire(new ChangeCursorUIEvent() { Cursor = CursorUIType.Move });
        _draggedObject = dragEvent.IsBeingDragged ? dragEvent.Placable.Info : null;
        if (dragEvent.IsBeingDragged)
        {
            _disabledEsc = true;
        }
        else
        {
            Invoke("EnableEsc", 0.01f);
        }
    }

    private bool IsHiddingDraggedObject()
    {
        return EventSystem.current.IsPointerOverGameObject();
    }

    /// <summary>
    /// Checked every frame while an item is dragged: its renderers are hidden while the pointer is
    /// over UI and shown otherwise.
    /// </summary>
    private void HideDraggedObjectOverUI()
    {
        if (_draggedObject == null)
        {
            return;
        }

        if (IsHiddingDraggedObject())
        {
            ToggleAllRenders(false);
        }
        else
        {
            ToggleAllRenders(true);
        }
    }

    private void ToggleAllRenders(bool enable)
    {
        if (_draggedObject.TryGetComponent(out Placeable placeable))
        {
            placeable.ToggleAllRenderers(enable);
        }
    }

    private void EnableEsc()
    {
        _disabledEsc = false;
    }

    /// <summary>
    /// Pausing blocks exit and unpausing allows it again, replacing whatever value a drag set.
    /// </summary>
    public void ToggleEsc(PauseEvent pauseEvent)
    {

        _disabledEsc = pauseEvent.PauseGame;
    }

    /// <summary>
    /// At most one wall is selected: the previous one is unselected first, and a null wall only
    /// clears the selection.
    /// </summary>
    private void SelectWall(Wall wall)
    {
        UnselectWall();
        if (wall == null)
        {
            return;
        }
        wall.Select();
        _selectedWall = wall;
    }

    private void UnselectWall()
    {
        if (_selectedWall == null)
        {
            return;
        }
        _selectedWall.Unselect();
        _selectedWall = null;
    }

    /// <summary>
    /// Selects the wall that owns the closest hit and changes its material on the interact input.
    /// On a left click it logs every hit with its index.
    /// </summary>
    private void TryChangingWallMaterial(RaycastHit[] sortedHits, RaycastHit closesHit)
    {
        Wall wall = closesHit.collider.gameObject.GetComponentInParent<Wall>();

        if (wall != _selectedWall)
        {
            SelectWall(wall);
        }

        if (_input.InteractionUIPressed)
        {
            _selectedWall.ChangeMaterial();
        }

        if (Mouse.current.leftButton.wasPressedThisFrame)
        {
            for (int i = 0; i < sortedHits.Length; i++)
            {
                if (sortedHits[i].collider != null)
                {
                    Debug.Log($"{i} - {sortedHits[i].collider.gameObject}");
                }
            }
        }
    }

    private void ToggleDemolishing(ToggleDemolishingEvent myEvent)
    {
        Demolishing = myEvent.Demolishing;
    }

    private void ToggleFurnishedBuildings(ToggleFurnishedBuildingsEvent myEvent)
    {
        FurnishedBuildings = myEvent.Enable;
    }

    /// <summary>
    /// Polls every five seconds while build mode is on. If another action map has become active, it
    /// switches back to UI and leaves build mode.
    /// </summary>
    private IEnumerator CheckActionMap()
    {
        if (_buildModeState == BuildModeState.Off)
        {
            yield return null;
            yield break;
        }

        while (_buildModeState != BuildModeState.Off)
        {
            if (_input.ActionMap != ActionMap.UI)
            {
                _logger.Log(LogType.Error, "Build Mode", this, $"Action Map changed from \"UI\" to \"{_input.ActionMap}\" - LEAVING Build Mode.");
                _input.ActionMap = ActionMap.UI;
                LeaveBuildMode();
            }

            yield return new WaitForSeconds(5);
        }
    }
}
