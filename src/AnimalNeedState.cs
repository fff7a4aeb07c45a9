/// <summary>
/// Need levels numbered 0 to 3, from Good through Critical.
/// </summary>
public enum AnimalNeedState
{
    Good,
    Normal,
    Bad,
    Critical
}
