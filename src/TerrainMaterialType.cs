/// <summary>
/// Four terrain material kinds; Unknown is 0, the default value.
/// </summary>
public enum TerrainMaterialType
{
    Unknown,
    UnityTerrain,
    NormalMaterial,
    LayeredMaterial
}
