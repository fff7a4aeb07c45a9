/*
 * Plain payload classes whose public fields carry one animal-related change: a visual effect type
 * with a world position, a head-washing or jaw-open flag, or a single AnimalInfo. Unset fields
 * keep their type defaults: false, null, or a zero Vector3.
 */
using UnityEngine;

public class ShowAnimalVisualEffectEvent
{
    public AnimalVisualEffectsType Type;
    public Vector3 Position;
}

public class ToggleWashAnimalsHeadEvent
{
    public bool Washing;
}

public class ToggleJawOpenEvent
{
    public bool Opened;
}

public class BreakAnimationWithAnimalEvent
{
    public AnimalInfo AnimalInfo;
}

public class AnimalReadyToGetMedicineOrSnackEvent
{
    public AnimalInfo AnimalInfo;
}

public class AnimalBoundToLeashEvent
{
    public AnimalInfo AnimalInfo;
}

public class AnimalUnboundFromLeashEvent
{
    public AnimalInfo AnimalInfo;
}

public class HorseMountedEvent
{
    /// <summary>
    /// Named Mounted, not AnimalInfo like the neighbouring classes, so readers must use this field
    /// name.
    /// </summary>
    public AnimalInfo Mounted;
}
