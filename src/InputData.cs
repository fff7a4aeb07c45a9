/*
 * A plain holder for the current input state, split into groups for gameplay, UI, the console, the
 * virtual mouse and vehicles. InputDebug gets it by injection and only reads it. Most buttons come
 * as Pressed, IsHeld and Released flags, while axes and pointer values are floats and Vector2s.
 */
using UnityEngine;

public class InputData
{
    /// <summary>
    /// Holds the action map the rest of the fields are taken to belong to.
    /// </summary>
    public ActionMap ActionMap;
    // Player Movement
    public float VerticalMovement;
    public float HorizontalMovement;
    public Vector2 CursorPosition;
    public Vector2 Look;
    /// <summary>
    /// The three crouch flags follow the Pressed, IsHeld and Released pattern that the interaction
    /// and animal-status buttons below also use.
    /// </summary>
    public bool CrouchPressed,
        CrouchIsHeld,
        CrouchReleased;
    public bool InteractionPressed,
        InteractionIsHeld,
        InteractionReleased,
        InteractionSecondaryPressed,
        InteractionSecondaryIsHeld,
        InteractionSecondaryReleased,
        HUDMoreInfoPressed,
        HUDMoreInfoReleased,
        AnimalStatusesPressed,
        AnimalStatusesIsHeld,
        AnimalStatusesReleased;
    public bool MouseScrollWheelUp,
        MouseScrollWheelDown;
    public bool EQLeftPressed,
        EQStackLeftPressed,
        EQRightPressed,
        EQStackRightPressed;

    /// <summary>
    /// Running has a continuous state flag alongside separate press, this-frame-press and
    /// this-frame-release flags.
    /// </summary>
    public bool IsRunning,
        IsRunningPressed,
        RunningPressedThisFrame,
        RunningReleasedThisFrame;

    public bool ExitPressed;
    public float Rotate;


    // UI
    public float VerticalUIMovement;
    public float HorizontalUIMovement;
    public Vector2 CursorPositionUI;
    public Vector2 LookUI;
    public bool InteractionUIPressed,
        InteractionUIIsHeld,
        InteractionUIReleased,
        InteractionSecondaryUIPressed,
        InteractionSecondaryUIIsHeld,
        InteractionSecondaryUIReleased,
        UpUIPressed,
        DownUIPressed,
        LeftUIPressed,
        LeftUIHeld,
        RightUIPressed,
        RightUIHeld;
    public float RotateUI;
    public bool RotateUILeftPressed;
    public bool RotateUIRightPressed;
    public bool HUDMoreInfoUIPressed,
        HUDMoreInfoUIReleased;
    public bool FunctionUIPressed,
        FunctionUIHeld;
    public bool MouseScrollWheelUIUp,
        MouseScrollWheelUIDown;
    public bool ExitUIPressed;
    public bool RotateCameraUIIsHeld;

    /// <summary>
    /// Console flags cover opening, closing, history navigation, scrolling and submitting a
    /// command.
    /// </summary>
    public bool ToggleConsolePressed,
        CloseConsolePressed,
        ConsoleUpPressed,
        ConsoleDownPressed,
        ScrollConsoleUpPressed,
        ScrollConsoleDownPressed,
        EnterCommand;

    // Virtual Mouse
    public bool VirtualLeftMouseButton;
    /// <summary>
    /// These feed a software cursor that is driven by non-mouse input.
    /// </summary>
    public Vector2 VirtualMouseVector;
    public Vector2 Scroll;

    //In Vehicle
    public bool DismountHorse;
}
