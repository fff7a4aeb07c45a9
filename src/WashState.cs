/// <summary>
/// Five wash states in order, Dirty at 0 to Clean at 4.
/// </summary>
public enum WashState
{
    Dirty,
    NotWashing,
    Soaped,
    WashedOff,
    Clean
}
