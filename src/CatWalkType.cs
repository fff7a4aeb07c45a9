/// <summary>
/// Cat walk kinds; Normal is the only member, with value 0.
/// </summary>
public enum CatWalkType
{
    Normal
}
