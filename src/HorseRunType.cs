/// <summary>
/// A horse's gaits, ordered from the slowest, Walk, to the fastest, Gallop.
/// </summary>
public enum HorseRunType
{
    Walk,
    Trot,
    Canter,
    Gallop
}
