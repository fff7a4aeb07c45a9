/*
 * A serializable record describing one animal: name, type and ID, its need and status values,
 * chances and flags for injuries, sickness and dirt, an icon ID, a timer and a history key.
 */
using System;

[Serializable]
public class AnimalToTakeInfo
{
    public string Name;
    public string Type;
    public int ID;
    public int GeneralStatus;
    public int Health;
    public int Hunger;
    public int Thirst;
    public int Cleanliness;
    public int Fun;
    public int Bladder;
    public int WoundChance;
    public bool IsWounded;
    public int PoundChance;
    public bool HasPoundedItem;
    public int BreakChance;
    public bool HasBrokenLimb;
    public int IconID;
    public float Timer;
    public bool IsDirty;
    public bool IsSick;
    public bool IsHurt;
    public string ToTakeHistoryKey;

    /// <summary>
    /// Starts at -1 unless assigned, whereas every other int field starts at 0.
    /// </summary>
    public int DiseaseID = -1;
}
