/// <summary>
/// Kinds of input action icons: interaction, moving, and rotating left or right.
/// </summary>
public enum InputActionIconIndexType
{
    Interaction,
    Moving,
    RotateLeftRight
}
