/*
 * Empty subclass of IHorseMeshesDatabase, listed in the editor Create menu for mane meshes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Horse Mane Meshes Database", menuName = "Scriptable Object/Horse Mane Meshes Database")]
public class HorseManeMeshesDatabase : IHorseMeshesDatabase
{
}
