/*
 * Shows the view of cameras placed on tripods inside the photography building on a wall monitor.
 * Tripod events add or remove cameras from a shared list, and only the camera at _currentScreen
 * has its object active. Each frame, the monitor falls back to its background when the player
 * holds a Camera-type interactable or is outside the photography building. Use puts the player
 * into a UI mode where the controller and the arrows cycle cameras, and EndUse fires the matching
 * reverse events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using static Toolbox;

public class MonitorWall : Interactable
{
    /// <summary>
    /// Injected by Zenject; supplies the held interactable and the current location, both read
    /// every frame.
    /// </summary>
    [Inject] private readonly PlayerInfo _playerInfo;

    /// <summary>
    /// Index into _photoCameras of the camera whose object is active; EnableCamera resets it to 0
    /// when it falls out of range.
    /// </summary>
    [SerializeField] private int _currentScreen = 0;
    [SerializeField] private GameObject _canvas;
    [SerializeField] private GameObject _monitorScreen;
    [SerializeField] private GameObject _monitorBackground;
    [SerializeField] private ItemCameraController _cameraController;
    [SerializeField] private GameObject _changeCameraArrows;

    /// <summary>
    /// Cameras reported on tripods inside the photography building, in the order they were added;
    /// AddCamera's Contains check keeps each camera listed once.
    /// </summary>
    private List<Camera> _photoCameras = new List<Camera>();

    protected override void OnEnable()
    {
        base.OnEnable();

        // Paired with the unsubscriptions in OnDisable, so tripod changes made while the wall is
        // disabled are not tracked.
        _signalBus.Subscribe<CameraPutOnTripodEvent>(AddCamera);
        _signalBus.Subscribe<CameraTakenFromTripodEvent>(RemoveCamera);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        _signalBus.Unsubscribe<CameraPutOnTripodEvent>(AddCamera);
        _signalBus.Unsubscribe<CameraTakenFromTripodEvent>(RemoveCamera);
    }

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();

        // Starts with the background shown and every listed camera object off.
        DisableMonitor();
    }

    void Update()
    {
        // Order matters: CheckLocation runs afterwards, so outside the building its DisableMonitor
        // overrides any EnableMonitor done here in the same frame.
        DisableMonitorOnHoldCamera();

        CheckLocation();
    }

    private void DisableMonitorOnHoldCamera()
    {
        if (_photoCameras.Count == 0) return;

        // An inactive background means the monitor is on, and it is switched off only when the
        // held interactable is a Camera; an active background means off, and it is switched on
        // again when the player holds nothing or a non-camera.
        if (!_monitorBackground.activeSelf)
        {
            if (!_playerInfo.PlayerHandle.IsHolding()) return;

            if (_playerInfo.PlayerHandle.HeldInteractable().InteractableType == InteractableTypes.Camera)
            {
                DisableMonitor();
            }
        }
        else
        {
            if (!_playerInfo.PlayerHandle.IsHolding())
            {
                EnableMonitor();
                return;
            }

            if (_playerInfo.PlayerHandle.HeldInteractable().InteractableType != InteractableTypes.Camera)
            {
                EnableMonitor();
            }
        }
    }

    private void CheckLocation()
    {
        if (_playerInfo.LocationChecker.CurrentLocation != LocationType.PhotographyBuilding)
        {
            DisableMonitor();
        }
    }

    private void AddCamera(CameraPutOnTripodEvent cameraPutOnTripodEvent)
    {
        // Repeated cameras and tripods outside the photography building are ignored.
        if (_photoCameras.Contains(cameraPutOnTripodEvent.Camera)) return;
        if (cameraPutOnTripodEvent.Location != LocationType.PhotographyBuilding) return;

        // For the first camera the screen and background are reset before adding; EnableMonitor
        // then turns every camera off and activates the one at _currentScreen.
        if (_photoCameras.Count == 0) DisableMonitor();
        _photoCameras.Add(cameraPutOnTripodEvent.Camera);
        EnableMonitor();
        EnableCamera();
    }

    private void RemoveCamera(CameraTakenFromTripodEvent cameraTakenFromTripodEvent)
    {
        if (!_photoCameras.Contains(cameraTakenFromTripodEvent.Camera)) return;

        _photoCameras.Remove(cameraTakenFromTripodEvent.Camera);
        // Removing the last camera reverts to the background; otherwise EnableCamera reactivates
        // the current index.
        if (_photoCameras.Count == 0)
        {
            DisableMonitor();
            return;
        }
        EnableCamera();
    }

    void Start()
    {

    }

    private void EnableMonitor()
    {
        // With nothing to show, the screen stays hidden.
        if (_photoCameras.Count == 0) return;

        _monitorScreen.SetActive(true);
        _monitorBackground.SetActive(false);

        // Every camera goes off first, so only the one picked by EnableCamera ends up active.
        DisableCameras();
        EnableCamera();
    }

    private void DisableMonitor()
    {
        _monitorScreen.SetActive(false);
        _monitorBackground.SetActive(true);

        DisableCameras();
    }

    private void EnableCamera()
    {
        if (_photoCameras.Count == 0) return;

        // Example: with 3 cameras and index 2, removing one leaves 2 >= 2, so the index becomes 0.
        if (_photoCameras.Count == 1 || _currentScreen >= _photoCameras.Count) _currentScreen = 0;
        _photoCameras[_currentScreen].gameObject.SetActive(true);
    }

    private void DisableCameras()
    {
        for (int i = 0; i < _photoCameras.Count; i++)
        {
            _photoCameras[i].gameObject.SetActive(false);
        }
    }

    public void NextCamera()
    {
        // Cycling needs at least two cameras; the index wraps from last to first, e.g. with 3
        // cameras 2 goes to 0.
        if (_photoCameras.Count <= 1) return;

        _photoCameras[_currentScreen].gameObject.SetActive(false);
        if (_currentScreen == _photoCameras.Count - 1)
        {
            _currentScreen = 0;
        }
        else
        {
            _currentScreen++;
        }
        _photoCameras[_currentScreen].gameObject.SetActive(true);
    }

    public void PreviousCamera()
    {
        if (_photoCameras.Count <= 1) return;

        _photoCameras[_currentScreen].gameObject.SetActive(false);
        // Wraps from first to last, e.g. with 3 cameras 0 goes to 2.
        if (_currentScreen == 0)
        {
            _currentScreen = _photoCameras.Count - 1;
        }
        else
        {
            _currentScreen--;
        }
        _photoCameras[_currentScreen].gameObject.SetActive(true);
    }

    public override void Use()
    {
        base.Use();

        // Locks interactions, switches input to the UI action map, blocks the player and hides the
        // tooltip, animal statuses and cursor; EndUse fires the opposite events.
        _playerInfo.PlayerHandle.LockInteractions();
        _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.UI, this));
        _signalBus.Fire(new BlockPlayerEvent(true, this, true));
        _signalBus.Fire(new ToggleTooltipEvent() { Enabled = false });
        _signalBus.Fire(new HideAnimalStatusesUIEvent());
        _signalBus.Fire(new ChangeCursorEvent() { Cursor = CursorType.Hidden });
        _signalBus.Fire(new ChangeCursorUIEvent() { Cursor = CursorUIType.Normal });

        _cameraController.ToggleCameraController(true);
        _canvas.gameObject.SetActive(true);

        // The arrows for switching cameras appear only when there are at least two cameras to
        // cycle through.
        if (_photoCameras.Count <= 1)
        {
            _changeCameraArrows.SetActive(false);
        }
        else
        {
            _changeCameraArrows.SetActive(true);
        }

        ToggleOutline(true);
        OnEndFocus();
    }

    /// <summary>
    /// Not called within this class; it reverses Use by turning off the controller and canvas and
    /// restoring interactions, tooltip, movement, action map and cursor.
    /// </summary>
    public void EndUse()
    {
        _cameraController.ToggleCameraController(false);
        _canvas.gameObject.SetActive(false);

        _playerInfo.PlayerHandle.UnlockInteractions();
        _signalBus.Fire(new ToggleTooltipEvent() { Enabled = true });
        _signalBus.Fire(new BlockPlayerEvent(false, this, true));
        _signalBus.Fire(new UndoInputActionMapEvent(this));
        _signalBus.Fire(new ChangeCursorUIEvent() { Cursor = CursorUIType.Hidden });
        // Focus is refreshed once interactions are unlocked again.
        _playerInfo.PlayerHandle.GetPlayerFocus().RefreshFocus();

        ToggleOutline(false);
        OnFocus();
    }
}
