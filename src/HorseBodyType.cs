/// <summary>
/// HorseAppearance picks a random value, so every member is a real body type.
/// </summary>
public enum HorseBodyType
{
    Heavy
}
