using System;
using UnityEngine;

/// <summary>
/// Class designed for handling information about adoption paperwork.
/// </summary>
[Serializable]
public class PlayerAdoptionInfo
{
    /// <summary>
    /// Set to false again on unadopt, while AdoptionTime keeps its old value.
    /// </summary>
    public bool IsAdopted = false; // Is an animal is adopted already?
    public DateTime AdoptionTime; // When was animal adopted?
}
