/// <summary>
/// Saved as int. Basic = 0 is the base game, which is always available.
/// </summary>
public enum DLCName
{
    Basic,
    Horses,
    KittensAndPuppies,
    Photographer
}
