/*
 * Abstract ScriptableObject holding an inspector-set list of horse meshes, looked up by index;
 * out-of-range IDs return null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public abstract class IHorseMeshesDatabase : ScriptableObject
{
    [field: SerializeField] public List<Mesh> Meshes { get; set; } = new();

    public Mesh GetMeshFromID(int id)
    {
        if (id >= Meshes.Count || id < 0)
        {
            return null;
        }

        return Meshes[id];
    }
}
