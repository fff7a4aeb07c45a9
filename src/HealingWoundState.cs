/// <summary>
/// Saved as int by WoundsSystem.
/// </summary>
public enum HealingWoundState
{
    Wound,
    CutOut,
    Plastered
}
