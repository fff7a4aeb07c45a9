/// <summary>
/// Decoration material targets: Background (0) or Table (1).
/// </summary>
public enum DecorationMaterialType
{
    Background,
    Table
}
