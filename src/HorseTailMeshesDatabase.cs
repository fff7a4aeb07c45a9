/*
 * Empty subclass of IHorseMeshesDatabase, listed in the editor Create menu for tail meshes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Horse Tail Meshes Database", menuName = "Scriptable Object/Horse Tail Meshes Database")]
public class HorseTailMeshesDatabase : IHorseMeshesDatabase
{
}
