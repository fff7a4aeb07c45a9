/*
 * Wraps a perk as a character trait with its unlock level and visibility.
 */
using System;

[Serializable]
public class Trait
{
    public AnimalPerk Perk;

    public int UnlockLevel;
    /// <summary>
    /// New traits start hidden until UpdatePerkUnlocks reveals them.
    /// </summary>
    public bool Hidden = true;
}
