/*
 * Abstract ScriptableObject holding an inspector-set list of horse hair entries, looked up by
 * index; out-of-range IDs return null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public abstract class IHorseHairDatabase : ScriptableObject
{
    [field: SerializeField] public List<HorseHair> Hair { get; set; } = new();

    public HorseHair GetHairFromID(int id)
    {
        if (id >= Hair.Count || id < 0)
        {
            return null;
        }

        return Hair[id];
    }
}
