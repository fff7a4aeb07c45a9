/*
 * Payload classes for destroying animals and humans, gate state, and the list of animals to take.
 * Both params constructors copy the AnimalType array into a new List, so the event's list is
 * separate from the caller's array. A call with no types gives an empty list, not null.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestroyAnimalEvent
{
    public AdoptedAnimalInfo Animal;
    public AnimalInfo AnimalInfo;
}

public class DestroyHumanEvent
{
    public Human Human;
}

public class BlockCloseGateEvent
{
    public bool Blocked;
}

public class ToggleGateEvent
{
    public ToggleGateEvent(bool close)
    {
        Close = close;
    }

    public bool Close;
}

public class ToggleLockRandomAnimalsToTakeEvent
{
    /// <summary>
    /// shouldLock comes first because a params parameter must be last; for example, new
    /// ToggleLockRandomAnimalsToTakeEvent(true, a, b) gives Lock true and Types [a, b].
    /// </summary>
    public ToggleLockRandomAnimalsToTakeEvent(bool shouldLock, params AnimalType[] types)
    {
        Types = new List<AnimalType>(types);
        Lock = shouldLock;
    }

    public List<AnimalType> Types;
    public bool Lock;
}

public class AddSpecifiedAnimalToTakeEvent
{
    public AnimalToTakeInfo AnimalToTakeInfo;
}

public class RemoveAllAnimalsToTakeEvent
{
    public RemoveAllAnimalsToTakeEvent(params AnimalType[] types)
    {
        Types = new List<AnimalType>(types);
    }

    public List<AnimalType> Types;
}
