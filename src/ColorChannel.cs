/// <summary>
/// One of four colour channels, or Every as a fifth value.
/// </summary>
public enum ColorChannel
{
    Red,
    Green,
    Blue,
    Alpha,
    Every
}
