/// <summary>
/// BallToy picks values 0..n-1 by its material count and saves them as int.
/// </summary>
public enum SpecifiedColor
{
    Red,
    Blue,
    Green,
    Yellow,
    Pink,
    Orange
}
