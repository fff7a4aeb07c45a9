/*
 * Serializable set of movement, stamina, animation and UI values for one horse run type, holding
 * data only.
 */
using System;

[Serializable]
public class HorseRun
{
    public HorseRunType RunType;
    public float MaxSpeed;
    public float Acceleration;
    public float RotationMultiplier;
    public float DecelerationSpeed;
    public float StaminaModifier;
    public float AnimatorSpeed;
    public SaddleUIStatus UiStatus;
    public float AvoidanceModifier;
}
