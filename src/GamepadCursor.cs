using UnityEngine;
using Zenject;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Users;
using UnityEngine.UI;

/// <summary>
/// Class controling gamepad virtual cursor.
/// </summary>
public class GamepadCursor : MonoBehaviour
{
	#region Fields And Properties

	[SerializeField]
	private float _cursorSpeed = 700f;
	[SerializeField]
	private float _scrollSpeed = 700f;

	// Injections
	[Inject]
	private readonly InputData _inputData = null;

	[Inject]
	private readonly InputController _inputController = null;

	[Inject]
	private readonly GameSetting _gameSetting = null;

	[Inject]
	private readonly SignalBus _signalBus = null;

	// Player input
	[SerializeField]
	private PlayerInput _playerInput = null;

	// Cursor components
	[SerializeField]
	private RectTransform _cursorTransform = null;
	[SerializeField]
	private RectTransform _canvasTransform = null;
	[SerializeField]
	private Canvas _canvas = null;

	// Cursors
	[SerializeField]
	private GameObject _biggerCursor = null;
	[SerializeField]
	private GameObject _normalCursor = null;

	// Last state of mouse
	private bool _previousMouseState = false;

	// References
	private Mouse _virtualMouse = null; // Virtual mouse for UI controll
	private Camera _mainCamera = null; // Main camera

	// Fields controling which device is used
	private string _previousDevice = null;

	#endregion

	#region Methods

	private void Start()
	{
		// Keeps the starting scheme so that the first DeviceChanged call is not treated as a
		// switch.
		_previousDevice = _inputController.PlayerInput.currentControlScheme;
	}

	private void OnEnable()
	{
		_signalBus.Subscribe<RefreshSettingsEvent>(Refresh);
		_inputController.PlayerInput.onControlsChanged += DeviceChanged;

		// Changed cursor settings
		Refresh();

		// Cached for AnchorCursor, which needs a camera when the canvas is not a screen-space
		// overlay.
		_mainCamera = Camera.main;

		// Adding virtual mouse device
		if ((Mouse)InputSystem.GetDevice("VirtualMouse") != null)
		{
			// An existing VirtualMouse device is reused, so enabling more than once does not add
			// duplicate devices.
			_virtualMouse = (Mouse)InputSystem.GetDevice("VirtualMouse");
		}
		else if (_virtualMouse == null)
		{
			_virtualMouse = (Mouse)InputSystem.AddDevice("VirtualMouse");
		}
		else if (!_virtualMouse.added)
		{
			// A device kept from before but removed from the input system is added back rather
			// than created again.
			InputSystem.AddDevice(_virtualMouse);
		}

		// Pair virtual mouse with player input user
		InputUser.PerformPairingWithDevice(_virtualMouse, _playerInput.user);

		// Change virtual mouse position
		if (_cursorTransform != null)
		{
			Vector2 position = _cursorTransform.anchoredPosition;
			// The virtual mouse starts at the cursor's anchored position so the first move does
			// not jump.
			InputState.Change(_virtualMouse.position, position);
		}

		// Set delegate for changes after input updates
		InputSystem.onAfterUpdate += UpdateMotion;
	}

	private void OnDisable()
	{
		_signalBus.Unsubscribe<RefreshSettingsEvent>(Refresh);
		_inputController.PlayerInput.onControlsChanged -= DeviceChanged;

		// Only the update hook is removed; the virtual mouse device stays registered for the next
		// OnEnable.
		InputSystem.onAfterUpdate -= UpdateMotion;
	}

	/// <summary>
	/// Method changing between mouse and gamepad when device change occurs.
	/// </summary>
	/// <param name="input">Last used input</param>
	private void DeviceChanged(PlayerInput input)
    {
		// Early out if device is null
		if (input.currentControlScheme == null) return;
		
		// Early out if device is the same as before
		if (input.currentControlScheme == _previousDevice) return;

		// Set new device data
		_previousDevice = input.currentControlScheme;

		// Handle actual device change
		if (input.currentControlScheme == "Gamepad")
		{
			// Set virtual mouse to actual mouse position to avoid wrong UI interactions
			Vector2 position = Mouse.current.position.ReadValue();
			// The virtual mouse takes the real mouse position so the UI does not act at an old
			// cursor spot.
			InputState.Change(_virtualMouse.position, position);
		}
        else
        {
			// Set virutal mouse to actual mouse to avoid wrong UI interactions
			Vector2 position = _virtualMouse.position.ReadValue();
			// The other way round, the system cursor is warped to where the virtual cursor was.
			Mouse.current.WarpCursorPosition(position);
		}
    }

	/// <summary>
	/// Method refreshing settings after settings change.
	/// </summary>
	private void Refresh()
    {
		// Change cursor used
		_biggerCursor.SetActive(_gameSetting.CurrentSetting.BiggerCursor);
		_normalCursor.SetActive(!_gameSetting.CurrentSetting.BiggerCursor);
	}

	/// <summary>
	/// Method changing position of cursor.
	/// </summary>
	private void UpdateMotion()
	{
		// Early out if no virtual mouse was initialized
		if (_virtualMouse == null) return;
		// Motion is fed only while a gamepad exists and is the active device, so the real mouse is
		// not overridden.
		if (Gamepad.current == null) return;

		// Early out if different device
		if (_inputController.GetCurrentDevice() != Device.Gamepad) return;

		// Get cursor movement data
		Vector2 cursorMovement = _inputData.VirtualMouseVector;

		// Increase movement by movement speed and controler sensivity
		cursorMovement *= _cursorSpeed * _gameSetting.GamepadMouseSensivity * Time.unscaledDeltaTime;

		// Get scroll data
		float scroll = _inputData.Scroll.y * -1f; // Revert scrolling

		// Increase scroll value by scrolling speed and time
		scroll *= _scrollSpeed * Time.unscaledDeltaTime;

		// Move cursor by changing current position
		Vector2 current = _virtualMouse.position.ReadValue();
		// Example: at 700 speed, sensitivity 1 and 0.016 s, a full stick tilt moves about 11.2
		// pixels in a frame. Unscaled time keeps the cursor moving while the game is paused.
		Vector2 newPosition = current + cursorMovement;

		// Clamp values to screen val ues
		newPosition.x = Mathf.Clamp(newPosition.x, 0f, Screen.width);
		// Clamping keeps the cursor inside 0..Screen.width and 0..Screen.height.
		newPosition.y = Mathf.Clamp(newPosition.y, 0f, Screen.height);

		// Change values on virtual mouse device
		InputState.Change(_virtualMouse.position, newPosition);

		// Change deltas
		InputState.Change(_virtualMouse.delta, cursorMovement);

		// Change values on scroll
		InputState.Change(_virtualMouse.scroll, scroll);

		// Change states of mouse
		if (_previousMouseState != _inputData.VirtualLeftMouseButton)
		{
			// Read new mouse state
			MouseState mouseState = new MouseState();
			// The full state is copied so changing the button keeps the position, delta and scroll
			// set above.
			_virtualMouse.CopyState(out mouseState);

			// Change state of clicking
			mouseState.WithButton(MouseButton.Left, _inputData.VirtualLeftMouseButton);

			// Change values for device
			InputState.Change(_virtualMouse, mouseState);

			// Change values on mouse button
			_previousMouseState = _inputData.VirtualLeftMouseButton;
		}

		// Anchor new position
		AnchorCursor(newPosition);
	}

	/// <summary>
	/// Method changing new anchored position of cursor.
	/// </summary>
	/// <param name="position">New cursor position</param>
	private void AnchorCursor(Vector2 position)
	{
		// Convert new cursr position to position
		Vector2 convertedPostion;
		// An overlay canvas needs a null camera here; other render modes use the main camera.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasTransform, position, _canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : _mainCamera, out convertedPostion);

		// Change new anchored position of cursor
		_cursorTransform.anchoredPosition = convertedPostion;
	}

	#endregion
}
