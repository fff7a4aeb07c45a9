/*
 * Maps each horse body type to its mesh in an editor-made asset. GetBodyMeshFromBodyType returns
 * the mesh of the first entry with the requested type, so every type that is asked for needs an
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HorseBodyMesh
{
    public HorseBodyType HorseBodyType;

    public Mesh BodyMesh;
}

[CreateAssetMenu(fileName = "Horse Body Meshes Database", menuName = "Scriptable Object/Horse Body Meshes Database")]
public class HorseBodyMeshesDatabase : ScriptableObject
{
    [field:SerializeField]
    public List<HorseBodyMesh> HorseBodies { get; set; } = new List<HorseBodyMesh>();

    public Mesh GetBodyMeshFromBodyType(HorseBodyType bodyType)
    {
        return HorseBodies.Find(x => x.HorseBodyType == bodyType).BodyMesh;
    }
}
