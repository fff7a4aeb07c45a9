/*
 * Empty subclass of IHorseMaterialsDatabase, listed in the editor Create menu for body materials.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Horse Body Materials Database", menuName = "Scriptable Object/Horse Body Materials Database")]
public class HorseBodyMaterialsDatabase : IHorseMaterialsDatabase
{
}
