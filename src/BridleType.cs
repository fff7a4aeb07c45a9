/// <summary>
/// Bridle kinds; Riding is the only member, with value 0.
/// </summary>
public enum BridleType
{
    Riding
}
