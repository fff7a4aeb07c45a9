/// <summary>
/// Used both as flags and as the indices 0..Length-1 (ExpandTicketsDatabase), so exactly
/// these three values.
/// </summary>
public enum ShelterName
{
    None = 0,
    Main = 1,
    Horses = 2
}
