/// <summary>
/// Contiguous from 0: the value is a list index in HUDAnimalWarnings and is saved as an int by
/// AnimalInternalState. None = 0 is the flat impatience of actions that name no need.
/// </summary>
public enum AnimalNeedType
{
    None,
    Hunger,
    Thirst,
    Bladder,
    Fun,
    Hygiene,
    Health,
    GeneralStatus,
    Impatience
}
