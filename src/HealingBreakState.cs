/// <summary>
/// Healing states of a break: still broken, or already bandaged.
/// </summary>
public enum HealingBreakState
{
    Broken,
    Bandaged
}
