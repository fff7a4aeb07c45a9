/*
 * Logs the shared input state and action-map switches to the Unity console while debugging. An
 * action-map switch is logged each time the SwitchInputActionMapEvent signal fires. The three Log
 * methods compare the injected InputData fields against zero or test them as flags, then print a
 * message for each active input. Two inspector toggles limit only the noisier movement and cursor
 * output. Update is empty, so no per-frame logging runs from it.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

public class InputDebug : MonoBehaviour
{
    /// <summary>
    /// Gates only the forward, back and turn messages in LogPlayerInput, while button-state
    /// messages are printed regardless.
    /// </summary>
    [SerializeField]
    private bool _showMovement = false;

    /// <summary>
    /// Gates the cursor and look messages in both LogPlayerInput and LogUIInput.
    /// </summary>
    [SerializeField]
    private bool _showCursorPos = false;

    [Inject]
    private readonly InputData _input;

    [Inject]
    private readonly SignalBus _signalBus;

    private PlayerInput playerInput;

    private void Start()
    {
        // Picks up the PlayerInput on this same GameObject, and it is null if there is none.
        playerInput = GetComponent<PlayerInput>();
        Debug.Log("Debugowanie inputu włączone.");
    }

    void OnEnable()
    {
        // The subscription is paired with the unsubscribe in OnDisable, so a disabled component
        // stops receiving switch events.
        _signalBus.Subscribe<SwitchInputActionMapEvent>(OnSwitchInput);
    }

    void OnDisable()
    {
        _signalBus.Unsubscribe<SwitchInputActionMapEvent>(OnSwitchInput);
    }

    private void Update() { }

    void OnSwitchInput(SwitchInputActionMapEvent switchInputEvent)
    {
        Debug.Log($"Nowy action map: {switchInputEvent.ActionMap}");
    }

    private void LogPlayerInput()
    {
        // The if/else-if gives at most one vertical message per call, so VerticalMovement 0.5 logs
        // a forward move with 0.5, -0.5 logs a backward move, and 0 logs nothing.
        if (_input.VerticalMovement > 0 && _showMovement)
        {
            Debug.Log($"Idziesz do przodu: {_input.VerticalMovement}");
        }
        else if (_input.VerticalMovement < 0 && _showMovement)
        {
            Debug.Log($"Idziesz do tyłu: {_input.VerticalMovement}");
        }

        if (_input.HorizontalMovement > 0 && _showMovement)
        {
            Debug.Log($"Skręcasz w prawo: {_input.HorizontalMovement}");
        }
        else if (_input.HorizontalMovement < 0 && _showMovement)
        {
            Debug.Log($"Skręcasz w lewo: {_input.HorizontalMovement}");
        }

        // Magnitude is tested rather than each component, so any non-zero vector such as (0, 3)
        // passes.
        if (_input.CursorPosition.magnitude > 0 && _showCursorPos)
        {
            Debug.Log($"Kursor: {_input.CursorPosition}");
        }

        if (_input.Look.magnitude > 0 && _showCursorPos)
        {
            Debug.Log($"Oglądanie się: {_input.CursorPosition}");
        }

        // The interaction, animal-status, rotation, running and exit messages below ignore both
        // toggles.
        if (_input.InteractionPressed)
        {
            Debug.Log("Interakcja naciśnięta");
        }

        if (_input.InteractionIsHeld)
        {
            Debug.Log("Interakcja trzymana");
        }

        if (_input.InteractionReleased)
        {
            Debug.Log("Interakcja puszczona");
        }

        if (_input.InteractionSecondaryPressed)
        {
            Debug.Log("Interakcja dwa naciśnięta");
        }

        if (_input.InteractionSecondaryIsHeld)
        {
            Debug.Log("Interakcja dwa trzymana");
        }

        if (_input.InteractionSecondaryReleased)
        {
            Debug.Log("Interakcja dwa puszczona");
        }


        if (_input.AnimalStatusesPressed)
        {
            Debug.Log("Status zwierząt naciśnięty");
        }

        if (_input.AnimalStatusesIsHeld)
        {
            Debug.Log("Status zwierząt trzymany");
        }

        if (_input.AnimalStatusesReleased)
        {
            Debug.Log("Status zwierząt puszczony");
        }

        // Rotate is a signed float, so its sign picks the branch and exactly 0 prints nothing.
        if (_input.Rotate > 0)
        {
            Debug.Log($"Obracasz w prawo: {_input.Rotate}");
        }
        else if (_input.Rotate < 0)
        {
            Debug.Log($"Obracasz w prawo: {_input.Rotate}");
        }

        if (_input.IsRunning)
        {
            Debug.Log("Biegniesz");
        }

        if (_input.ExitPressed)
        {
            Debug.Log("Wyjście naciśnięte");
        }
    }

    private void LogUIInput()
    {
        // The direction presses are independent ifs, so two directions held together produce two
        // messages.
        if (_input.UpUIPressed)
        {
            Debug.Log("Góra UI");
        }
        if (_input.DownUIPressed)
        {
            Debug.Log("Dół UI");
        }

        if (_input.LeftUIPressed)
        {
            Debug.Log("Lewo UI");
        }

        if (_input.RightUIPressed)
        {
            Debug.Log("Prawo UI");
        }

        if (_input.CursorPositionUI.magnitude > 0 && _showCursorPos)
        {
            Debug.Log($"Kursor UI: {_input.CursorPosition}");
        }

        if (_input.LookUI.magnitude > 0 && _showCursorPos)
        {
            Debug.Log($"Zamian pozycji kursora UI: {_input.CursorPosition}");
        }

        if (_input.InteractionUIPressed)
        {
            Debug.Log("Interakcja UI naciśnięta");
        }

        if (_input.InteractionUIIsHeld)
        {
            Debug.Log("Interakcja UI trzymana");
        }

        if (_input.InteractionUIReleased)
        {
            Debug.Log("Interakcja UI puszczona");
        }

        if (_input.InteractionSecondaryUIPressed)
        {
            Debug.Log("Interakcja UI dwa naciśnięta");
        }

        if (_input.InteractionSecondaryUIIsHeld)
        {
            Debug.Log("Interakcja UI dwa trzymana");
        }

        if (_input.InteractionSecondaryUIReleased)
        {
            Debug.Log("Interakcja UI dwa puszczona");
        }

        // RotateUI is handled like Rotate, with sign-based branches that stay silent at 0.
        if (_input.RotateUI > 0)
        {
            Debug.Log($"Obracasz UI w prawo: {_input.RotateUI}");
        }
        else if (_input.RotateUI < 0)
        {
            Debug.Log($"Obracasz UI w prawo: {_input.RotateUI}");
        }

        if (_input.RotateUILeftPressed)
        {
            Debug.Log("Obrót UI w lewo naciśnięta");
        }

        if (_input.RotateUIRightPressed)
        {
            Debug.Log("Obrót UI w prawo naciśnięta");
        }

        if (_input.MouseScrollWheelUIUp)
        {
            Debug.Log("Scroll UI góra");
        }

        if (_input.MouseScrollWheelUIDown)
        {
            Debug.Log("Scroll UI dół");
        }

        if (_input.ExitUIPressed)
        {
            Debug.Log("Wyjście naciśnięte UI");
        }

        if (_input.RotateCameraUIIsHeld)
        {
            Debug.Log("Obracanie kamery");
        }
    }

    /// <summary>
    /// Only four of the console flags are logged, and the scroll and enter-command flags are not
    /// checked.
    /// </summary>
    private void LogConsoleInput()
    {
        if (_input.ToggleConsolePressed)
        {
            Debug.Log("Zmiana stanu konsoli (toggle)");
        }

        if (_input.CloseConsolePressed)
        {
            Debug.Log("Zamknij konsolę");
        }

        if (_input.ConsoleUpPressed)
        {
            Debug.Log("Przewinięcie konsoli do góry");
        }

        if (_input.ConsoleDownPressed)
        {
            Debug.Log("Przewinięcie konsoli na dół");
        }
    }
}
