/*
 * Abstract ScriptableObject holding an inspector-set list of horse materials, looked up by index;
 * an out-of-range ID returns null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public abstract class IHorseMaterialsDatabase : ScriptableObject
{
    [field: SerializeField] public List<Material> Materials { get; set; } = new();

    public Material GetMaterialFromID(int id)
    {
        if (id >= Materials.Count || id < 0)
        {
            return null;
        }

        return Materials[id];
    }
}
