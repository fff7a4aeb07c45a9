/// <summary>
/// AnimalSound parses the AnimalType name into this enum, so the animal names must match.
/// </summary>
public enum IndicatorType
{
    Dog,
    Cat,
    Horse,
    Puppy,
    Kitten,
    Package
}
