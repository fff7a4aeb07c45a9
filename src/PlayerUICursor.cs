/*
 * Drives the operating system cursor and an on-screen virtual cursor image for UI, picking a
 * sprite by CursorUIType and moving the object to the UI cursor position each frame. Toggle events
 * switch cursor visibility and lock mode, and the main menu and intro scenes force the cursor on.
 * PlayerInput control scheme changes decide which cursor is seen. With a gamepad, the hardware
 * cursor gets a transparent texture and the virtual cursor's parent is shown; otherwise the
 * hardware cursor shows the sprite. _currentState keeps the last toggle, so a device change cannot
 * show a cursor that is turned off.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Zenject;


public class PlayerUICursor : MonoBehaviour
{
    [SerializeField] private Image _virtualCursorImage;
    [SerializeField] private Texture2D _transparentTexture;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly InputData _input;
    [Inject] private readonly GameSetting _gameSetting;
    [Inject] private InputController _inputController;
    
    [SerializeField] private List<CursorTooltip> _cursors = new List<CursorTooltip>();
    
    private CursorUIType _type = CursorUIType.Hidden;
    private bool _locked;
    /// <summary>
    /// Last value passed to ToggleCursor; it is false until a toggle happens, so device changes
    /// keep the virtual cursor hidden until then.
    /// </summary>
    private bool _currentState;

    private void Start()
    {
        // Runs after OnEnable, so the subscriptions already exist; outside the menu and intro
        // scenes the cursor keeps its default state until a toggle event arrives.
        if (SceneManager.GetActiveScene().name == Scenes.MainMenu ||
            SceneManager.GetActiveScene().name == Scenes.Intro)
            ToggleCursor(true);

        RefreshCursor();
    }

    private void ChangeCursor(CursorUIType newCursor)
    {
        // Unlike the event handler, this does not skip the current type, which lets device changes
        // apply the same cursor again with the right texture.
        var found = false;
        for (var i = 0; i < _cursors.Count; i++)
        {
            if (_cursors[i].CursorType == newCursor)
            {
                found = true;
                if (_inputController.GetCurrentDevice() == Device.Gamepad)
                {
                    // The hardware cursor is blanked rather than hidden, leaving Cursor.visible to
                    // ToggleCursor.
                    Cursor.SetCursor(_transparentTexture, Vector2.zero, CursorMode.Auto);
                }
                else
                {
                    // The big sprite is used in both cases; BiggerCursor only chooses software
                    // rendering over the platform's automatic choice.
                    CursorMode mode = _gameSetting.CurrentSetting.BiggerCursor ? CursorMode.ForceSoftware : CursorMode.Auto;
                    Cursor.SetCursor(_cursors[i].GetCursor(true).texture, Vector2.zero, mode);
                }
                _virtualCursorImage.sprite = _cursors[i].GetCursor(true);
            }
        }

        _type = newCursor;

        if (!found) Debug.LogError($"Don't know how to handle CursorType: {newCursor}");
    }



    private void OnEnable()
    {
        _signalBus.Subscribe<ChangeCursorUIEvent>(ChangeCursor);
        _signalBus.Subscribe<ToggleCursorUIEvent>(ToggleUI);
        _inputController.PlayerInput.onControlsChanged += OnChangedDevice;
    }


    private void OnDisable()
    {
        _signalBus.Unsubscribe<ChangeCursorUIEvent>(ChangeCursor);
        _signalBus.Unsubscribe<ToggleCursorUIEvent>(ToggleUI);
        _inputController.PlayerInput.onControlsChanged -= OnChangedDevice; 
    }
    
    private void OnChangedDevice(PlayerInput playerInput)
    {
        if (!_currentState)
        {
            // While the cursor is toggled off, the virtual cursor is hidden whatever the device.
            _virtualCursorImage.transform.parent.gameObject.SetActive(false);
            return;
        }
        // The scheme name must match the PlayerInput scheme exactly; any other scheme is treated
        // as mouse and keyboard.
        if (playerInput.currentControlScheme == "Gamepad")
        {
            _virtualCursorImage.transform.parent.gameObject.SetActive(true);
            // Applied again so the hardware texture switches to or from the transparent one for
            // the new device.
            ChangeCursor(_type);
        }
        else
        {
            _virtualCursorImage.transform.parent.gameObject.SetActive(false);
            ChangeCursor(_type);
        }
    }


    [System.Serializable]
    private class CursorTooltip
    {
        public CursorUIType CursorType;
        public string CursorsName = "Unnamed";
        [SerializeField] private Sprite _systemCursorTexture;
        [SerializeField] private Sprite _bigSystemCursorTexture;

        public Sprite GetCursor(bool bigger)
        {
            if (!bigger)
                return _systemCursorTexture;
            return _bigSystemCursorTexture;
        }
    }

    private void ChangeCursor(ChangeCursorUIEvent myEvent)
    {
        if (_locked)
            return;

        if (_type == myEvent.Cursor)
            return;

        ChangeCursor(myEvent.Cursor);
    }

    private void SetPosition()
    {
        // While the type is Hidden, the object stays where it last was.
        if (_type == CursorUIType.Hidden)
            return;
        
        transform.position = _input.CursorPositionUI;
    }

    private void Update()
    {
        SetPosition();
    }

    private void ToggleCursor(bool enable)
    {
        // The menu and intro scenes override a disable request, so the cursor cannot be turned off
        // there.
        if (SceneManager.GetActiveScene().name == Scenes.MainMenu ||
            SceneManager.GetActiveScene().name == Scenes.Intro)
            enable = true;
                
        // Resets the cursor to Normal on every toggle, before visibility and lock state are set.
        ChangeCursor(CursorUIType.Normal);
        _currentState = enable;
        Cursor.visible = enable;
        // Updates the virtual cursor's visibility for the new state and the current device.
        OnChangedDevice(_inputController.PlayerInput);
        if (!enable)
        {
            // Locked mode holds the pointer in place while the cursor is turned off.
            Cursor.lockState = CursorLockMode.Locked;
            return;
        }

        // ScreenMode is stored as an integer and cast to FullScreenMode; windowed play leaves the
        // pointer free, and any other mode confines it to the game window.
        if ((FullScreenMode)_gameSetting.CurrentSetting.ScreenMode == FullScreenMode.Windowed)
        {
            Cursor.lockState = CursorLockMode.None;
        }
        else
        {
            Cursor.lockState = CursorLockMode.Confined;
        }
    }

    private void ToggleUI(ToggleCursorUIEvent myEvent)
    {
        ToggleCursor(myEvent.EnableCursor);
    }

    private void RefreshCursor()
    {
        ChangeCursor(CursorUIType.Normal);
    }
}
