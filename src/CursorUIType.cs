/// <summary>
/// Five UI cursor kinds, with Hidden first as value 0.
/// </summary>
public enum CursorUIType
{
    Hidden,
    Normal,
    Click,
    Move,
    Sell
}
