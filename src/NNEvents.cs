/*
 * Flag payloads that toggle or block features such as infinite food and water, throwing out, build
 * mode entry, terrain expansion, disease, saving, demolishing and animal needs, plus a reputation
 * level. No flag has an initializer, so every flag starts false until a sender sets it.
 */
using UnityEngine;

public class ReputationLevelUpEvent
{
    public int Level;
}

public class ToggleInfinityFoodAndWaterEvent
{
    public bool Enable;
}


public class ToggleThrowingOutEvent
{
    public bool Enable;
}

public class ToggleBlockEnterBuildModeEvent
{
    public bool Lock;
}

public class ToggleBlockExpandTerrainEvent
{
    public bool Block;
}

public class ToggleBlockAnimalDiseaseEvent
{
    public bool Block;
}

public class ToggleBlockSaveGameEvent
{
    public bool Lock;
    /// <summary>
    /// Pairs the save lock with a BlockSavingReason value.
    /// </summary>
    public BlockSavingReason Reason;
}

public class ToggleBlockDemolishingEvent
{
    public bool Block;
}

public class ToggleAnimalAlwaysHungryThirstyEvent
{
    public bool Enable;
}

public class ToggleAnimalAlwaysCleanEvent
{
    public bool Enable;
}

public class ToggleBlockCancelAdEvent
{
    public bool Enable;
}
