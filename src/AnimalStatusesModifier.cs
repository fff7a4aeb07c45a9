/*
 * Serializable record of one status modifier, holding its Remaining value and its PerSecond rate.
 */
using System;

[Serializable]
public class AnimalStatusesModifier
{
    public float Remaining;
    public float PerSecond;
}
