/*
 * Empty subclass of IHorseHairDatabase, listed in the editor Create menu for a tails asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Horse Tails Database", menuName = "Scriptable Object/Horse Tails Database")]
public class HorseTailsDatabase : IHorseHairDatabase
{
}
