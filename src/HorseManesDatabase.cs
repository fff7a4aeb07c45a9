/*
 * Empty subclass of IHorseHairDatabase, listed in the editor Create menu for a manes asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Horse Manes Database", menuName = "Scriptable Object/Horse Manes Database")]
public class HorseManesDatabase : IHorseHairDatabase
{
}
