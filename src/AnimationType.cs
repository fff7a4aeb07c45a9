/// <summary>
/// Seven animation kinds, numbered 0 to 6 in declared order.
/// </summary>
public enum AnimationType
{
    PutOffTheDog,
    PutOffTheDogOnTheTable,
    GivePills,
    GiveSpoon,
    Injection,
    TakeSaliva,
    CleanEars
}
