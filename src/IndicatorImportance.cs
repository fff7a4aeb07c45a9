/// <summary>
/// Ordered: a source replaces another of lower or equal importance.
/// </summary>
public enum IndicatorImportance
{
    Normal,
    Critical
}
