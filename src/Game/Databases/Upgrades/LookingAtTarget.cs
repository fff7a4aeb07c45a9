/*
 * Off = 0 is the default; Randomly = 1 and Always = 2.
 */
namespace Game.Databases.Upgrades
{
    public enum LookingAtTarget
    {
        Off,
        Randomly,
        Always
    }
}
