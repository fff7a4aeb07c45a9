/// <summary>
/// None = 0 is a plain binding; RebindButton counts composite parts in pairs from 1.
/// </summary>
public enum CompositeKey
{
    None,
    UpDown,
    LeftRight
}
