/// <summary>
/// Five animal visual effect kinds, numbered from 0 in declared order.
/// </summary>
public enum AnimalVisualEffectsType
{
    Heart,
    Pee,
    Fur,
    Minuses,
    Crosses
}
