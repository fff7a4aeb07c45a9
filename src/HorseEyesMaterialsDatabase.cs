/*
 * Empty subclass of IHorseMaterialsDatabase, listed in the editor Create menu for eye materials.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Horse Eyes Materials Database", menuName = "Scriptable Object/Horse Eyes Materials Database")]
public class HorseEyesMaterialsDatabase : IHorseMaterialsDatabase
{
}
