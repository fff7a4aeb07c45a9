/// <summary>
/// Every member is a decoration slot: AnimalDecoration walks all values.
/// </summary>
public enum DecorationType
{
    Head,
    Eyes,
    Mouth,
    Neck,
    Feet
}
