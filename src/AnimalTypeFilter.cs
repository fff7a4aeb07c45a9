/// <summary>
/// None = 0 is no filter; the others are bits tested with HasFlag.
/// </summary>
[System.Flags]
public enum AnimalTypeFilter
{
    None = 0,
    Dog = 1,
    Cat = 2,
    PuppiesKittens = 4,
    Horses = 8
}
