/// <summary>
/// Values 0 and 1 are the two walk styles DogAnimationController picks at random.
/// </summary>
public enum DogWalkType
{
    Normal,
    Sniffing
}
