/// <summary>
/// How occupied an animal is: Free, Busy or VeryBusy, 0 to 2.
/// </summary>
public enum AnimalState
{
    Free,
    Busy,
    VeryBusy
}
