/*
 * Empty subclass of IHorseMaterialsDatabase, listed in the editor Create menu for hair materials.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Horse Hair Materials Database", menuName = "Scriptable Object/Horse Hair Materials Database")]
public class HorseHairMaterialsDatabase : IHorseMaterialsDatabase
{
}
