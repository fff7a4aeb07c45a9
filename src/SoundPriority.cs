/// <summary>
/// Ordered: a sound only replaces one of lower or equal priority.
/// </summary>
public enum SoundPriority
{
    Lowest,
    Low,
    Normal,
    High,
    Highest
}
