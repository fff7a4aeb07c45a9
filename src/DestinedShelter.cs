/// <summary>
/// Tested with HasFlag, so an item may belong to both shelters.
/// </summary>
[System.Flags]
public enum DestinedShelter
{
    MainShelter = 1,
    HorseShelter = 2
}
