/*
 * Serializable data for one helper, with name, portrait, gender, wage and a skills block;
 * HelpersManager saves hired helpers as arrays of these.
 */
using System;
using UnityEngine;

[Serializable]
public class HelperInfo
{
    public int NameID;
    public int SurnameID;
    public bool IsMan;
    public int PortraitID;

    public int Wage;

    public HelperSkills Skills = new HelperSkills();
}

[Serializable]
public class HelperSkills
{
    public float AnimalNeedsSlowdown;
}
