/*
 * Three lock states numbered from 0: None (the default), Lock and ForceToUnlock.
 */
namespace Game.Databases.Upgrades
{
    public enum LockState
    {
        None,
        Lock,
        ForceToUnlock
    }
}
