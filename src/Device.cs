/// <summary>
/// Input device kinds: None (0), keyboard and mouse, gamepad, Other.
/// </summary>
public enum Device
{
    None,
    KeyboardMouse,
    Gamepad,
    Other
}
