/*
 * Payloads for showing a sound indicator on a Transform with type, importance, lifespan and anchor
 * height, hiding it by that same Transform, and toggling all indicators.
 */
using UnityEngine;

public class ShowSoundIndicatorEvent
{
    public Transform Transform;
    public IndicatorType IndicatorType;
    public IndicatorImportance IndicatorImportance;
    public float LifeSpan;
    public float IndicatorAnchorY;
}

public class HideSoundIndicatorEvent
{
    public Transform Transform;
}

public class ToggleShowHideAllSoundIndicatorsEvent
{
    public bool AreIndicatorsVisible;
}
