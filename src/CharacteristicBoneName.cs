/// <summary>
/// The names are rig bone names, matched by BonesListAnimal over 0..Length-1. SkinPoint (8) and
/// BreakPoint (9) are numbered bones, so they must keep those two values.
/// </summary>
public enum CharacteristicBoneName
{
    Mouth,
    Nose,
    EyeL,
    EyeR,
    Stomach,
    LeashPoint,
    PoopPoint,
    InjectionPoint,
    SkinPoint,
    BreakPoint
}
