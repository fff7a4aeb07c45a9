/// <summary>
/// Contiguous from 0: ShelterDatabase sizes its per-type counts with Enum.GetNames and sorts by the
/// int value.
/// </summary>
public enum BuildingType
{
    None,
    Default,
    Office,
    CatCageBuilding,
    DogCageBuilding,
    CatEnclosure,
    DogEnclosure,
    Vet,
    Washing,
    Photograph,
    Warehouse,
    Dumpster
}
