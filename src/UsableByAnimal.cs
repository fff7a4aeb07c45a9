//In usable by animal events active animal is held by player
using UnityEngine;

public class PassCatToHumanEvent
{
    public AnimalInfo AnimalInfo;
}

public class PassHumanWaitingToArriveEvent
{
    public Human Human;
}

public class AnimalInVehicleEvent
{
    /// <summary>
    /// The only constructor, so every instance is built with an animal argument, which may be null.
    /// </summary>
    public AnimalInVehicleEvent(AnimalInfo animal)
    {
        AnimalInfo = animal;
    }

    public AnimalInfo AnimalInfo;
}

public class CleanAnimalEvent
{
}

public class ResetCravingEvent
{
}

public class AddBubbleEvent
{
}

public class PassBubblesCountEvent
{
    public int Value;
}

/// <summary>
/// Names the animal, which need changed and its new state.
/// </summary>
public class AnimalConditionChangedEvent
{
    public AnimalInfo Animal;
    public AnimalNeedType Need;
    public AnimalNeedState NeedState;
}

/// <summary>
/// Percent is a float, as in PassStatusEvent below.
/// </summary>
public class CleanedToPercentEvent
{
    public float Percent;
}

public class PassStatusEvent
{
    public float Percent;
}

public class CreateWoundEvent
{
}

public class StickItemEvent
{
}

public class BreakRandomBoneEvent
{
}

/// <summary>
/// Starts false, unlike LockUsingBowlsEvent's Toggle.
/// </summary>
public class CombedOutToggleEvent
{
    public bool Toggle;
}

public class MakeAllAnimalsHappyEvent
{
}

public class StartPattingEvent
{
}

public class EndPattingEvent
{
}

public class ShowUIEvent
{
}

public class HideUIEvent
{
}

public class WashingHeadEvent
{
}

/// <summary>
/// Starts true, so an event left unset carries true.
/// </summary>
public class LockUsingBowlsEvent
{
    public bool Toggle = true;
}

public class AppliedMedTooEarlyEvent
{
}

public class GoodMedAppliedEvent
{
}

public class BrakeSomethingAroundEvent
{
}
