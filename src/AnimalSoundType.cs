/// <summary>
/// Ten animal sound kinds, numbered 0 to 9 in declared order.
/// </summary>
public enum AnimalSoundType
{
    Default_Mouth_Sounds,
    Angry,
    Crying,
    Breathing,
    Running_Breathing,
    Sleeping,
    Eating,
    Drinking,
    Urinating,
    Defecating
}
