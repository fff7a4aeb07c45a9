/// <summary>
/// Names are matched in declaration order as substrings of material names.
/// </summary>
public enum TerrainType
{
    Default
}
