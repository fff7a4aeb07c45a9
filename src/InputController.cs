/*
 * Turns Unity Input System action callbacks into per-frame state on the injected InputData object,
 * which other code reads. Three handlers all listen to the same PlayerInput event, and each one
 * ignores actions outside its own map (Player, UI, Console). They set "held" flags and one-frame
 * "pressed"/"released" flags, and store raw vectors. Update turns those vectors into smoothed axis
 * values, and LateUpdate clears the one-frame flags. Action-map changes arrive as SignalBus events
 * and are kept in an ordered list of requesters, so an undo can fall back to the previous map.
 * Binding overrides are saved to and loaded from PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UnityEngine.InputSystem;
using Debug = UnityEngine.Debug;

public class InputController : MonoBehaviour
{
    /// <summary>
    /// Shared state object: this class only writes it, and the values persist between frames until
    /// reset here.
    /// </summary>
    [Inject] private readonly InputData _inputData;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly GameSetting _setting;
    [Inject] private readonly GameplaySettings _gameplaySetting;

    /// <summary>
    /// Used only when an axis is exactly 1 or -1. At 3 per second, an axis climbs from 0 to 1 in
    /// about a third of a second of unscaled time.
    /// </summary>
    [SerializeField] [Tooltip("How fast digital input go to 1.0f")] private float _keySensitivity = 3f;
    /// <summary>
    /// At 30 per second, a released axis at 1 falls to 0 in about 0.033 s, which is roughly two
    /// frames at 60 fps.
    /// </summary>
    [SerializeField] [Tooltip("How fast digital input drop to 0.0f")] private float _keyGravity = 30f;
    [SerializeField] private PlayerInput _playerInput;
    /// <summary>
    /// Works as a stack of map requests, each tagged with who asked. The last entry decides which
    /// map is restored on undo, and callers are matched by reference equality.
    /// </summary>
    [SerializeField] private List<ActionMapWithCaller> _actionMaps = new List<ActionMapWithCaller>();
    /// <summary>
    /// When set, Start pushes a Player request with this component as the caller.
    /// </summary>
    [SerializeField] private bool _switchInputToPlayerOnStart = true;

    public PlayerInput PlayerInput => _playerInput;
    
    /// <summary>
    /// Checked only by the Player and UI handlers, so console actions still get through while
    /// locked.
    /// </summary>
    private bool _isInputLocked;

    /// <summary>
    /// These strings are compared with action.actionMap.name, so they must match the map names in
    /// the actions asset exactly.
    /// </summary>
    private static class ActionMapConsts
    {
        public static string Player { get; } = "Player";
        public static string UI { get; } = "UI";
        public static string Console { get; } = "Console";
    }

    [Serializable]
    private class ActionMapWithCaller
    {
        public ActionMap ActionMap;
        public object Caller;

        private string CallerName = "";

        public ActionMapWithCaller(ActionMap actionMap, object caller)
        {
            ActionMap = actionMap;
            Caller = caller;
            // Calls ToString on the caller, so a null caller throws here and the request is never
            // stored.
            CallerName = caller.ToString();
        }

        public ActionMapWithCaller(SwitchInputActionMapEvent myEvent)
        {
            ActionMap = myEvent.ActionMap;
            Caller = myEvent.Caller;
            // Same null rule as the other constructor: the event's Caller must be non-null.
            CallerName = Caller.ToString();
        }
    }

    /// <summary>
    /// Raw vectors from the latest callback; the Calculate methods read them every frame to produce
    /// the smoothed InputData axes.
    /// </summary>
    private Vector2 _moveVector = Vector2.zero;
    private Vector2 _moveUIVector = Vector2.zero;
    private Vector2 _rotateVector = Vector2.zero;
    private Vector2 _rotateUIVector = Vector2.zero;
    /// <summary>
    /// Cached virtual mouse device, refreshed by the UI handler whenever the control scheme
    /// changes.
    /// </summary>
    private Mouse _virtualMouse;


    private void Awake()
    {
        // Written only when the key is absent, so the first stored copy of the asset's bindings is
        // never overwritten.
        if (!PlayerPrefs.HasKey("DefaultBindings"))
        {
            PlayerPrefs.SetString("DefaultBindings", _playerInput.actions.ToJson());
        }

        // Applies saved overrides in Awake, before Start subscribes the handlers, so the first
        // callbacks already use rebound keys.
        LoadSettings();
    }

    private void Start()
    {
        // All three handlers receive every triggered action from every map, and each filters by
        // map name itself.
        _playerInput.onActionTriggered += OnPlayerInputActionTriggered;
        _playerInput.onActionTriggered += OnUIInputActionTriggered;
        _playerInput.onActionTriggered += OnConsoleInputActionTriggered;

        if (!_gameplaySetting.EnableGamepad)
        {
            // With gamepad disabled the scheme is pinned to keyboard and mouse, and automatic
            // switching to a connected pad is turned off.
            _playerInput.neverAutoSwitchControlSchemes = true;
            _playerInput.defaultControlScheme = "Keyboard&Mouse";
        }
        else
        {
            _playerInput.neverAutoSwitchControlSchemes = false;
            _playerInput.defaultControlScheme = "<Any>";
        }

        if (_switchInputToPlayerOnStart)
            _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.Player, this));
    }

    private void Update()
    {
        // Smoothing runs in Update, after this frame's callbacks have stored the raw vectors.
        CalculateMovement();
        CalculateUIMovement();
        CalculateRotate();
        CalculateRotateUI();
    }

    private void LateUpdate()
    {
        // One-frame flags are cleared after all Update calls, so a flag set by a callback stays
        // true through that frame's Update methods.
        ResetInputs();
    }

    private void OnEnable()
    {
        // Subscriptions follow the component's enabled state, so map requests fired while it is
        // disabled are never recorded.
        _signalBus.Subscribe<SwitchInputActionMapEvent>(SwitchActionMap);
        _signalBus.Subscribe<UndoInputActionMapEvent>(RestorePreviousMap);
        _signalBus.Subscribe<SaveSettingsEvent>(Save);
        _signalBus.Subscribe<LoadSettingsEvent>(LoadSettings);
        _signalBus.Subscribe<FirstLoadGameEvent>(LoadGame);
        _signalBus.Subscribe<LoadDefaultSettingsEvent>(LoadDefaultBindings);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<SwitchInputActionMapEvent>(SwitchActionMap);
        _signalBus.Unsubscribe<UndoInputActionMapEvent>(RestorePreviousMap);
        _signalBus.Unsubscribe<SaveSettingsEvent>(Save);
        _signalBus.Unsubscribe<LoadSettingsEvent>(LoadSettings);
        _signalBus.Unsubscribe<FirstLoadGameEvent>(LoadGame);
        _signalBus.Unsubscribe<LoadDefaultSettingsEvent>(LoadDefaultBindings);
    }

    #region Triggering Input

    private void OnPlayerInputActionTriggered(InputAction.CallbackContext context)
    {
        if(_isInputLocked)
            return;
        
        // Every Value-type action in the Player map is read as Vector2, so such actions need a
        // Vector2-compatible control type. Button actions fall through with a zero vector.
        if (context.action.type == InputActionType.Value)
        {
            context.action.ReadValue<Vector2>();
            OnPlayerInputActionTriggered(context.action, context.action.phase, context.action.ReadValue<Vector2>());
        }
        else
        {
            OnPlayerInputActionTriggered(context.action, context.action.phase);
        }
    }

    /// <summary>
    /// Public, so it can also be called directly with an action and phase; the map-name check below
    /// still applies.
    /// </summary>
    public void OnPlayerInputActionTriggered(InputAction action, InputActionPhase phase, Vector2 optionalInput = new Vector2())
    {
        var actionName = action.name;

        if (action.actionMap.name != ActionMapConsts.Player)
        {
            return;
        }

        #region Buttons

        // Buttons follow one pattern. Performed sets the held flag and a one-frame Pressed flag,
        // Canceled clears held and sets a one-frame Released flag, and Started is ignored.
        if (actionName == InputActions.Interact)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.InteractionIsHeld = true;
                _inputData.InteractionPressed = true;
            }
            else if (phase == InputActionPhase.Canceled)
            {
                _inputData.InteractionIsHeld = false;
                _inputData.InteractionReleased = true;
            }
        }

        if (actionName == InputActions.InteractSecondary)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.InteractionSecondaryIsHeld = true;
                _inputData.InteractionSecondaryPressed = true;
            }
            else if (phase == InputActionPhase.Canceled)
            {
                _inputData.InteractionSecondaryIsHeld = false;
                _inputData.InteractionSecondaryReleased = true;
            }
        }

        if (actionName == InputActions.Crouch)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.CrouchIsHeld = true;
                _inputData.CrouchPressed = true;
            }
            else if (phase == InputActionPhase.Canceled)
            {
                _inputData.CrouchIsHeld = false;
                _inputData.CrouchReleased = true;
            }
        }

        if (actionName == InputActions.AnimalStatuses)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.AnimalStatusesIsHeld = true;
                _inputData.AnimalStatusesPressed = true;
            }
            else if (phase == InputActionPhase.Canceled)
            {
                _inputData.AnimalStatusesIsHeld = false;
                _inputData.AnimalStatusesReleased = true;
            }
        }

        //This is needed to assure that player dismounts horse after double j tap
        if (actionName == InputActions.DismountHorse)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.DismountHorse = true;
            }
            else if (phase == InputActionPhase.Canceled)
            {
                _inputData.DismountHorse = true;
            }
        }

        if (actionName == InputActions.MoreInfoHUD)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.HUDMoreInfoPressed = true;
            }
            else if (phase == InputActionPhase.Canceled)
            {
                _inputData.AnimalStatusesIsHeld = false;
            }
        }

        #endregion
        #region Run

        if (actionName == InputActions.Run)
        {
            //This logic where like clicking previously hold shift button on keyboard
            if (PlayerInput.currentControlScheme == "Gamepad")
            {
                // On gamepad each Performed flips running, so press once to start running and
                // press again to stop, with no need to hold.
                if (phase == InputActionPhase.Performed)
                {
                    _inputData.IsRunning = !_inputData.IsRunning;
                    _inputData.IsRunningPressed = true;
                }
            }
            else
            {
                // On keyboard, running lasts only while the key is held: Performed turns it on and
                // Canceled turns it off.
                if (phase == InputActionPhase.Performed)
                {
                    _inputData.IsRunningPressed = true;
                    _inputData.IsRunning = true;
                }
                else if (phase == InputActionPhase.Canceled)
                {
                    _inputData.IsRunning = false;
                }
            }
        }

        //Gamepad special behavior
        if (actionName == InputActions.Move)
        {
            // _moveVector still holds the previous Move value here, because it is updated further
            // down. So running is cleared on the first Move callback after the stick was at rest,
            // meaning the gamepad run toggle resets when movement starts again.
            if (GetCurrentDevice() == Device.Gamepad && _moveVector == Vector2.zero)
            {
                _inputData.IsRunning = false;
            }
        }

        #endregion

        if (actionName == InputActions.Exit)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.ExitPressed = true;
            }
        }

        //Values
        if (actionName == InputActions.Move)
        {
            // Only stored here; CalculateMovement turns it into VerticalMovement and
            // HorizontalMovement on the next Update.
            _moveVector = optionalInput;
        }
        if (actionName == InputActions.Look)
        {
            // Look is copied straight to InputData without smoothing; the sensitivity helpers
            // below scale it when it is read.
            _inputData.Look = optionalInput;
        }
        if (actionName == InputActions.CursorPosition)
        {
            _inputData.CursorPosition = optionalInput;
        }
        if (actionName == InputActions.Rotate)
        {
            _rotateVector = optionalInput;
        }

        #region OtherInput

        if (actionName == InputActions.ToggleConsole)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.ToggleConsolePressed = true;
            }
        }

        if (actionName == InputActions.ScrollWheel)
        {
            // Returning ends the handler for this action, so wheel flags change only on Performed
            // and are cleared again in LateUpdate.
            if (phase != InputActionPhase.Performed)
            {
                return;
            }

            var scroll = optionalInput;
            // Only the sign matters. For example, a y of 120 gives Up true and Down false, and a y
            // of 0 leaves both false.
            _inputData.MouseScrollWheelUp = scroll.y > 0;
            _inputData.MouseScrollWheelDown = scroll.y < 0;
        }

        if (actionName == InputActions.EQLeft)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.EQLeftPressed = true;
            }
        }

        if (actionName == InputActions.EQRight)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.EQRightPressed = true;
            }
        }

        if (actionName == InputActions.EQStackLeft)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.EQStackLeftPressed = true;
            }
        }

        if (actionName == InputActions.EQStackRight)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.EQStackRightPressed = true;
            }
        }
        #endregion
    }
    
    private void OnUIInputActionTriggered(InputAction.CallbackContext context)
    {
        if(_isInputLocked)
            return;
        
        // Same Vector2 rule as the Player handler applies to every Value action in the UI map.
        if (context.action.type == InputActionType.Value)
        {
            context.action.ReadValue<Vector2>();
            OnUIInputActionTriggered(context.action, context.action.phase, context.action.ReadValue<Vector2>());
        }
        else
        {
            OnUIInputActionTriggered(context.action, context.action.phase);
        }
    }

    /// <summary>
    /// Public like the Player overload; actions from other maps are ignored.
    /// </summary>
    public void OnUIInputActionTriggered(InputAction action, InputActionPhase phase, Vector2 optionalInput = new Vector2())
    {
        if (action.actionMap.name != ActionMapConsts.UI)
        {
            return;
        }

        #region Buttons
        if (action.name == InputActions.InteractUI)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.InteractionUIIsHeld = true;
                _inputData.InteractionUIPressed = true;
            }
            else if (phase == InputActionPhase.Canceled)
            {
                _inputData.InteractionUIIsHeld = false;
                _inputData.InteractionUIReleased = true;
            }
        }
        if (action.name == InputActions.InteractSecondaryUI)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.InteractionSecondaryUIIsHeld = true;
                _inputData.InteractionSecondaryUIPressed = true;
            }
            else if (phase == InputActionPhase.Canceled)
            {
                _inputData.InteractionSecondaryUIIsHeld = false;
                _inputData.InteractionSecondaryUIReleased = true;
            }
        }
        // Mirrors InteractUI for the pressed, released and held flags, and also tracks the virtual
        // button's own held state.
        if (action.name == InputActions.VirtualLeftMouseButton)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.InteractionUIIsHeld = true;
                _inputData.InteractionUIPressed = true;
                _inputData.VirtualLeftMouseButton = true;

            }
            else if (phase == InputActionPhase.Canceled)
            {
                _inputData.InteractionUIIsHeld = false;
                _inputData.InteractionUIReleased = true;
                _inputData.VirtualLeftMouseButton = false;
            }
        }
        if (action.name == InputActions.ExitUI)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.ExitUIPressed = true;
            }
        }
        if (action.name == InputActions.FunctionUI)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.FunctionUIPressed = true;
                _inputData.FunctionUIHeld = true;
            }
            else if (phase == InputActionPhase.Canceled)
            {
                _inputData.FunctionUIHeld = false;
            }
        }
        #endregion
        #region Values
        if (action.name == InputActions.MoveUI)
        {
            _moveUIVector = optionalInput;
            
            // Direction flags use a 0.3 dead zone. For example, (0.5, -0.1) gives Right pressed
            // and held, with Up, Down and Left false.
            if (phase == InputActionPhase.Performed && _moveUIVector.y > 0.3f || _moveUIVector.x > 0.3f || _moveUIVector.y < -0.3f || _moveUIVector.x < -0.3f)
            {
                _inputData.UpUIPressed = _moveUIVector.y > 0.3f;
                _inputData.DownUIPressed = _moveUIVector.y < -0.3f;

                _inputData.LeftUIPressed = _moveUIVector.x < -0.3f;
                _inputData.LeftUIHeld = _moveUIVector.x < -0.3f;

                _inputData.RightUIPressed = _moveUIVector.x > 0.3f;
                _inputData.RightUIHeld = _moveUIVector.x > 0.3f;
            }

            // Only the left and right held flags are cleared on release; up and down have no held
            // flag.
            if (phase == InputActionPhase.Canceled)
            {
                _inputData.LeftUIHeld = false;
                _inputData.RightUIHeld = false;
            }
        }
        if (action.name == InputActions.LookUI)
        {
            _inputData.LookUI = optionalInput;
        }

        // Runs for every UI action. The virtual mouse is looked up by device name once while the
        // gamepad scheme is active, and dropped otherwise so cursor reads fall back to the real
        // mouse.
        if (Gamepad.current != null && GetCurrentDevice() == Device.Gamepad)
        {
            if (_virtualMouse == null)
            {
                // Returns null if no device with that name exists, in which case cursor reads
                // below use Mouse.current.
                _virtualMouse = (Mouse)InputSystem.GetDevice($"VirtualMouse");
            }
        }
        else
        {
            _virtualMouse = null;
        }
        
        if (action.name == InputActions.VirtualMouseVector)
        {
            _inputData.VirtualMouseVector = optionalInput;
            // The cursor position is read from the device, not from the action value, so it
            // reflects where the virtual or real pointer actually is.
            _inputData.CursorPositionUI = _virtualMouse != null ? _virtualMouse.position.ReadValue() : Mouse.current.position.ReadValue();
        }
        if (action.name == InputActions.CursorPositionUI)
        {
            _inputData.CursorPositionUI = _virtualMouse != null ? _virtualMouse.position.ReadValue() : Mouse.current.position.ReadValue();
        }
        if (action.name == InputActions.RotateUI)
        {
            var rotate = optionalInput;
            // This is edge detection against the previous value, so each press fires once. For
            // example, going from 0 to 1 sets Right pressed, and a second callback at 1 does not,
            // because the previous x is no longer at or below 0.
            if (_rotateUIVector.x <= 0.0f && rotate.x > 0.0f)
            {
                _inputData.RotateUIRightPressed = true;
            }
            if (_rotateUIVector.x >= 0.0f && rotate.x < 0.0f)
            {
                _inputData.RotateUILeftPressed = true;
            }

            // Stored after the comparison so that the next callback compares against this value;
            // CalculateRotateUI also smooths from it.
            _rotateUIVector = optionalInput;
        }
        if (action.name == InputActions.MoreInfoHUDUI)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.HUDMoreInfoUIPressed = true;
            }
            else if (phase == InputActionPhase.Canceled)
            {
                _inputData.HUDMoreInfoUIReleased = true;
            }
        }
        if (action.name == InputActions.ScrollWheelUI)
        {
            // Runs on every phase, so a Canceled callback with zero clears both flags straight
            // away.
            var scroll = optionalInput;
            _inputData.MouseScrollWheelUIUp = scroll.y > 0;
            _inputData.MouseScrollWheelUIDown = scroll.y < 0;
        }
        if (action.name == InputActions.Scroll)
        {
            _inputData.Scroll = optionalInput;
        }
        if (action.name == InputActions.RotateCameraUI)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.RotateCameraUIIsHeld = true;
            }
            else if (phase == InputActionPhase.Canceled)
            {
                _inputData.RotateCameraUIIsHeld = false;
            }
        }

        // ToggleConsole is handled in all three maps, so the console can be toggled whichever map
        // is active.
        if (action.name == InputActions.ToggleConsole)
        {
            if (phase == InputActionPhase.Performed)
            {
                _inputData.ToggleConsolePressed = true;
            }
        }

        #endregion
    }

    private void OnConsoleInputActionTriggered(InputAction.CallbackContext context)
    {
        // Unlike the other two handlers, this one ignores the input lock and reads no values, and
        // every flag is set only on Performed.
        if (context.action.actionMap.name != ActionMapConsts.Console)
        {
            return;
        }

        if (context.action.name == InputActions.ToggleConsole)
        {
            if (context.action.phase == InputActionPhase.Performed)
            {
                _inputData.ToggleConsolePressed = true;
            }
        }

        if (context.action.name == InputActions.CloseConsole)
        {
            if (context.action.phase == InputActionPhase.Performed)
            {
                _inputData.CloseConsolePressed = true;
            }
        }
        
        if (context.action.name == InputActions.ConsoleUp)
        {
            if (context.action.phase == InputActionPhase.Performed)
            {
                _inputData.ConsoleUpPressed = true;
            }
        }
        
        if (context.action.name == InputActions.ConsoleDown)
        {
            if (context.action.phase == InputActionPhase.Performed)
            {
                _inputData.ConsoleDownPressed = true;
            }
        }
        
        if (context.action.name == InputActions.ScrollConsoleUp)
        {
            if (context.action.phase == InputActionPhase.Performed)
            {
                _inputData.ScrollConsoleUpPressed = true;
            }
        }
        
        if (context.action.name == InputActions.ScrollConsoleDown)
        {
            if (context.action.phase == InputActionPhase.Performed)
            {
                _inputData.ScrollConsoleDownPressed = true;
            }
        }
        
        if (context.action.name == InputActions.EnterCommand)
        {
            if (context.action.phase == InputActionPhase.Performed)
            {
                _inputData.EnterCommand = true;
            }
        }
    }
    #endregion
    #region Calculating Input values

    /// <summary>
    /// Exactly 1 or -1 is treated as a digital key and ramps up: at sensitivity 3 and 0.016 s per
    /// frame, the axis grows by 0.048 per frame. Any other non-zero value, such as a stick at 0.6,
    /// is copied directly. Zero decays the axis toward 0 by gravity.
    /// </summary>
    private void CalculateMovement()
    {
        //Calculate Vertical Movement
        if ((_moveVector.y == 1 || _moveVector.y == -1) )
        {
            // Unscaled time keeps the ramp working while Time.timeScale is 0.
            _inputData.VerticalMovement += _keySensitivity * _moveVector.y * Time.unscaledDeltaTime;
            _inputData.VerticalMovement = Mathf.Clamp(_inputData.VerticalMovement, -1f, 1f);
        }
        else if (_moveVector.y != 0)
        {
            _inputData.VerticalMovement = _moveVector.y;
            _inputData.VerticalMovement = Mathf.Clamp(_inputData.VerticalMovement, -1f, 1f);
        }
        else
        {
            if (_inputData.VerticalMovement > 0)
            {
                _inputData.VerticalMovement -= _keyGravity * Time.unscaledDeltaTime;
                // Clamping to 0 stops the decay from overshooting. For example, 0.3 - 30 * 0.016 =
                // -0.18 is clamped to 0.
                _inputData.VerticalMovement = Mathf.Clamp(_inputData.VerticalMovement, 0f, 1f);
            }
            else if (_inputData.VerticalMovement < 0)
            {
                _inputData.VerticalMovement += _keyGravity * Time.unscaledDeltaTime;
                _inputData.VerticalMovement = Mathf.Clamp(_inputData.VerticalMovement, -1f, 0f);
            }
        }

        //Calculate Horizontal Movement
        if ((_moveVector.x == 1 || _moveVector.x == -1))
        {
            _inputData.HorizontalMovement += _keySensitivity * _moveVector.x * Time.unscaledDeltaTime;
            _inputData.HorizontalMovement = Mathf.Clamp(_inputData.HorizontalMovement, -1f, 1f);
        }
        else if (_moveVector.x != 0)
        {
            _inputData.HorizontalMovement = _moveVector.x;
            _inputData.HorizontalMovement = Mathf.Clamp(_inputData.HorizontalMovement, -1f, 1f);
        }
        else
        {
            if (_inputData.HorizontalMovement > 0)
            {
                _inputData.HorizontalMovement -= _keyGravity * Time.unscaledDeltaTime;
                _inputData.HorizontalMovement = Mathf.Clamp(_inputData.HorizontalMovement, 0f, 1f);
            }
            else if (_inputData.HorizontalMovement < 0)
            {
                _inputData.HorizontalMovement += _keyGravity * Time.unscaledDeltaTime;
                _inputData.HorizontalMovement = Mathf.Clamp(_inputData.HorizontalMovement, -1f, 0f);
            }
        }
    }

    /// <summary>
    /// Same ramp, copy and decay rules as CalculateMovement, applied to the UI move vector.
    /// </summary>
    private void CalculateUIMovement()
    {
        //Calculate Vertical Movement
        if ((_moveUIVector.y == 1 || _moveUIVector.y == -1))
        {
            _inputData.VerticalUIMovement += _keySensitivity * _moveUIVector.y * Time.unscaledDeltaTime;
            _inputData.VerticalUIMovement = Mathf.Clamp(_inputData.VerticalUIMovement, -1f, 1f);
        }
        else if (_moveUIVector.y != 0)
        {
            _inputData.VerticalUIMovement = _moveUIVector.y;
            _inputData.VerticalUIMovement = Mathf.Clamp(_inputData.VerticalUIMovement, -1f, 1f);
        }
        else
        {
            if (_inputData.VerticalUIMovement > 0)
            {
                _inputData.VerticalUIMovement -= _keyGravity * Time.unscaledDeltaTime;
                _inputData.VerticalUIMovement = Mathf.Clamp(_inputData.VerticalUIMovement, 0f, 1f);
            }
            else if (_inputData.VerticalUIMovement < 0)
            {
                _inputData.VerticalUIMovement += _keyGravity * Time.unscaledDeltaTime;
                _inputData.VerticalUIMovement = Mathf.Clamp(_inputData.VerticalUIMovement, -1f, 0f);
            }
        }

        //Calculate Horizontal Movement
        if ((_moveUIVector.x == 1 || _moveUIVector.x == -1))
        {
            _inputData.HorizontalUIMovement += _keySensitivity * _moveUIVector.x * Time.unscaledDeltaTime;
            _inputData.HorizontalUIMovement = Mathf.Clamp(_inputData.HorizontalUIMovement, -1f, 1f);
        }
        else if (_moveUIVector.x != 0)
        {
            _inputData.HorizontalUIMovement = _moveUIVector.x;
            _inputData.HorizontalUIMovement = Mathf.Clamp(_inputData.HorizontalUIMovement, -1f, 1f);
        }
        else
        {
            if (_inputData.HorizontalUIMovement > 0)
            {
                _inputData.HorizontalUIMovement -= _keyGravity * Time.unscaledDeltaTime;
                _inputData.HorizontalUIMovement = Mathf.Clamp(_inputData.HorizontalUIMovement, 0f, 1f);
            }
            else if (_inputData.HorizontalUIMovement < 0)
            {
                _inputData.HorizontalUIMovement += _keyGravity * Time.unscaledDeltaTime;
                _inputData.HorizontalUIMovement = Mathf.Clamp(_inputData.HorizontalUIMovement, -1f, 0f);
            }
        }
    }

    /// <summary>
    /// Same rules applied to the x component of the Player Rotate vector; y is not used.
    /// </summary>
    private void CalculateRotate()
    {
        //Calculate Rotate
        if ((_rotateVector.x == 1 || _rotateVector.x == -1))
        {
            _inputData.Rotate += _keySensitivity * _rotateVector.x * Time.unscaledDeltaTime;
            _inputData.Rotate = Mathf.Clamp(_inputData.Rotate, -1f, 1f);
        }
        else if (_rotateVector.x != 0)
        {
            _inputData.Rotate = _rotateVector.x;
            _inputData.Rotate = Mathf.Clamp(_inputData.Rotate, -1f, 1f);
        }
        else
        {
            if (_inputData.Rotate > 0)
            {
                _inputData.Rotate -= _keyGravity * Time.unscaledDeltaTime;
                _inputData.Rotate = Mathf.Clamp(_inputData.Rotate, 0f, 1f);
            }
            else if (_inputData.Rotate < 0)
            {
                _inputData.Rotate += _keyGravity * Time.unscaledDeltaTime;
                _inputData.Rotate = Mathf.Clamp(_inputData.Rotate, -1f, 0f);
            }
        }
    }

    /// <summary>
    /// Same rules applied to the UI rotate x value, which also drives the edge detection in the UI
    /// handler.
    /// </summary>
    private void CalculateRotateUI()
    {
        //Calculate RotateUI
        if ((_rotateUIVector.x == 1 || _rotateUIVector.x == -1))
        {
            _inputData.RotateUI += _keySensitivity * _rotateUIVector.x * Time.unscaledDeltaTime;
            _inputData.RotateUI = Mathf.Clamp(_inputData.RotateUI, -1f, 1f);
        }
        else if (_rotateUIVector.x != 0)
        {
            _inputData.RotateUI = _rotateUIVector.x;
            _inputData.RotateUI = Mathf.Clamp(_inputData.RotateUI, -1f, 1f);
        }
        else
        {
            if (_inputData.RotateUI > 0)
            {
                _inputData.RotateUI -= _keyGravity * Time.unscaledDeltaTime;
                _inputData.RotateUI = Mathf.Clamp(_inputData.RotateUI, 0f, 1f);
            }
            else if (_inputData.RotateUI < 0)
            {
                _inputData.RotateUI += _keyGravity * Time.unscaledDeltaTime;
                _inputData.RotateUI = Mathf.Clamp(_inputData.RotateUI, -1f, 0f);
            }
        }
    }

    #endregion

    /// <summary>
    /// Clears only one-frame flags. Held flags, axes and stored vectors survive and are cleared by
    /// ResetInputsAdditional on a map switch.
    /// </summary>
    private void ResetInputs()
    {
        _inputData.InteractionPressed = false;
        _inputData.InteractionReleased = false;
        _inputData.InteractionSecondaryPressed = false;
        _inputData.InteractionSecondaryReleased = false;
        _inputData.AnimalStatusesPressed = false;
        _inputData.AnimalStatusesReleased = false;
        _inputData.ExitPressed = false;
        _inputData.CrouchPressed = false;
        _inputData.CrouchReleased = false;
        _inputData.HUDMoreInfoReleased = false;
        _inputData.HUDMoreInfoPressed = false;
        _inputData.MouseScrollWheelUp = false;
        _inputData.MouseScrollWheelDown = false;
        _inputData.EQLeftPressed = false;
        _inputData.EQRightPressed = false;
        _inputData.EQStackLeftPressed = false;
        _inputData.EQStackRightPressed = false;
        _inputData.IsRunningPressed = false;
        _inputData.DismountHorse = false;

        _inputData.InteractionUIPressed = false;
        _inputData.InteractionUIReleased = false;
        _inputData.InteractionSecondaryUIPressed = false;
        _inputData.InteractionSecondaryUIReleased = false;
        _inputData.ExitUIPressed = false;
        _inputData.FunctionUIPressed = false;
        _inputData.UpUIPressed = false;
        _inputData.DownUIPressed = false;
        _inputData.LeftUIPressed = false;
        _inputData.RightUIPressed = false;
        _inputData.RotateUILeftPressed = false;
        _inputData.RotateUIRightPressed = false;
        _inputData.MouseScrollWheelUIUp = false;
        _inputData.MouseScrollWheelUIDown = false;
        _inputData.HUDMoreInfoUIReleased = false;
        _inputData.HUDMoreInfoUIPressed = false;

        _inputData.ToggleConsolePressed = false;
        _inputData.CloseConsolePressed = false;
        _inputData.ConsoleUpPressed = false;
        _inputData.ConsoleDownPressed = false;
        _inputData.ScrollConsoleUpPressed = false;
        _inputData.ScrollConsoleDownPressed = false;
        _inputData.EnterCommand = false;
    }


    #region Changing Action Maps

    /// <summary>
    /// A caller can hold only one entry, so a second request from the same caller is dropped until
    /// it undoes the first.
    /// </summary>
    private void SwitchActionMap(SwitchInputActionMapEvent switchInputEvent)
    {
        if (_inputData.ActionMap == ActionMap.Console)
        {
            // While the console map is active, the request is recorded but not applied, so the
            // console keeps input. When the console later undoes, the newest remaining entry is
            // applied.
            if (_actionMaps.Find(x => x.Caller == switchInputEvent.Caller) != null)
            {
                return;
            }

            //Console always last in row (priority)
            _actionMaps.Add(new ActionMapWithCaller(switchInputEvent));
        }
        else
        {
            if (_actionMaps.Find(x => x.Caller == switchInputEvent.Caller) != null)
            {
                return;
            }

            _actionMaps.Add(new ActionMapWithCaller(switchInputEvent));
            // Applied at once because this request is now the newest entry.
            SwitchActionMap(switchInputEvent.ActionMap);
        }
    }

    private void SwitchActionMap(ActionMap newActionMap)
    {
        // Switches by the enum's name, so each ActionMap value's name must match an action map
        // name in the asset.
        _playerInput.SwitchCurrentActionMap(newActionMap.ToString());
        _inputData.ActionMap = newActionMap;
        // Both resets run so that flags, held states and axes from the old map do not carry over
        // into the new one.
        ResetInputs();
        ResetInputsAdditional();

        // The cursor is enabled for every map other than Player.
        _signalBus.Fire(new ToggleCursorUIEvent()
        {
            EnableCursor = newActionMap != ActionMap.Player
        });
        _signalBus.Fire(new ChangeCursorEvent() {Cursor = newActionMap == ActionMap.Player ? CursorType.Game : CursorType.User});
    }

    private void RestorePreviousMap(UndoInputActionMapEvent myEvent)
    {
        // An undo from a caller with no entry is ignored, which includes every caller after
        // LoadGame clears the list.
        if (_actionMaps.Find(x => x.Caller == myEvent.Caller) == null)
        {
            return;
        }

        var lastActionMap = ActionMap.Player;
        // Only the first entry for this caller is removed, and callers are matched by reference.
        for (var i = 0; i < _actionMaps.Count; i++)
        {
            if (_actionMaps[i].Caller == myEvent.Caller)
            {
                _actionMaps.RemoveAt(i);
                break;
            }
        }
        // The newest remaining entry wins. For example, with [Player, UI, Console], a console undo
        // switches to UI, while a UI undo leaves [Player, Console] and applies Console again.
        if (_actionMaps.Count > 0)
        {
            lastActionMap = _actionMaps[_actionMaps.Count - 1].ActionMap;
        }

        // Falls back to Player when the list is empty, and the switch is applied even if that map
        // is already current.
        SwitchActionMap(lastActionMap);
    }

    #endregion

    /// <summary>
    /// Clears the held states, axes and raw vectors that ResetInputs leaves alone, so nothing stays
    /// active across a map change.
    /// </summary>
    private void ResetInputsAdditional()
    {
        _inputData.VerticalMovement = 0f;
        _inputData.HorizontalMovement = 0f;

        _inputData.Look = Vector2.zero;
        _inputData.LookUI = Vector2.zero;

        _inputData.InteractionIsHeld = false;
        _inputData.InteractionSecondaryIsHeld = false;
        _inputData.AnimalStatusesIsHeld = false;
        _inputData.InteractionUIIsHeld = false;
        _inputData.InteractionSecondaryUIIsHeld = false;
        _inputData.VirtualLeftMouseButton = false;
        _inputData.IsRunning = false;

        _inputData.Rotate = 0f;
        _inputData.RotateUI = 0f;

        _moveVector = Vector2.zero;
        _moveUIVector = Vector2.zero;
        _rotateVector = Vector2.zero;
        _rotateUIVector = Vector2.zero;
    }


    private void Save()
    {
        // Only binding overrides are saved, not the whole asset; LoadSettings reads them back from
        // the same key.
        PlayerPrefs.SetString("Rebinds2", _playerInput.actions.SaveBindingOverridesAsJson());
    }

    private void LoadSettings()
    {
        // Runs in Awake and on LoadSettingsEvent. A missing key, or JSON that throws while
        // loading, drops all overrides instead.
        if (PlayerPrefs.HasKey("Rebinds2"))
        {
            try
            {
                _playerInput.actions.LoadBindingOverridesFromJson(PlayerPrefs.GetString("Rebinds2"));
            }
            catch (Exception)
            {
                LoadDefaultBindings();
            }
        }
        else
        {
            LoadDefaultBindings();
        }
    }

    private void LoadGame()
    {
        // Discards every recorded request, so later undo events from earlier callers find no entry
        // and do nothing.
        _actionMaps.Clear();
        SwitchActionMap(ActionMap.Player);
    }

    private void LoadDefaultBindings()
    {
        // Removing overrides reverts every action to the bindings defined in the asset.
        _playerInput.actions.RemoveAllBindingOverrides();
    }

    #region Additional methods to calculate input value according settings
    //This method for player rotations. It's calculate in case of input
    //and according system settings value
    public Vector2 LookWithSensivitySetting()
    {
        // Gamepad look is scaled by a single factor. Mouse look is inverted per axis and then
        // scaled. For example, (2, 3) with vertical inversion and sensitivity 0.5 becomes (1,
        // -1.5).
        var look = _inputData.Look;
        if (GetCurrentDevice() == Device.Gamepad)
        {
            look *= _setting.GamepadLookSensivity;
        }
        else
        {
            look.x *= _setting.CurrentSetting.InvertMouseCursorHorizontally ? -1 : 1;
            look.y *= _setting.CurrentSetting.InvertMouseCursorVertically ? -1 : 1;
            look *= _setting.MouseSensivity;
        }

        return look;
    }

    public Vector2 UsableModeLookWithSensivitySetting()
    {
        // Multiplies three factors for each device type and applies no mouse inversion here.
        var look = _inputData.Look;
        if (GetCurrentDevice() == Device.Gamepad)
        {
            look *= _setting.GamepadLookSensivity * _setting.GamepadUsableModeSensivityScale * _setting.CurrentSetting.GamepadInteractionSensivity;
        }
        else
        {
            look *= _setting.MouseSensivity * _setting.MouseUsableModeSensivityScale * _setting.CurrentSetting.SensivityDuringInteractionMultiplier;
        }

        return look;
    }
    #endregion

    public Device GetCurrentDevice()
    {
        // A null or unrecognised scheme name falls to the default case and returns Other.
        switch (PlayerInput.currentControlScheme)
        {
            case "Gamepad":
                return Device.Gamepad;
            case "Keyboard&Mouse":
                return Device.KeyboardMouse;
            default:
                return Device.Other;
        }
    }
    
    public void LockInput(bool lockInput)
    {
        // Does not clear existing state, so held flags and axes keep their last values until new
        // input or a map switch resets them.
        _isInputLocked = lockInput;
    }
}
