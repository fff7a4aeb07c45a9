/// <summary>
/// Saved as int by WoundsSystem.
/// </summary>
public enum HealingPoundedState
{
    None,
    Pounded,
    TakenOut
}
