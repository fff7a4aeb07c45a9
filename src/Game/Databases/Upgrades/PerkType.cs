/*
 * Four perk kinds numbered 0 to 3, with Trait as the default.
 */
namespace Game.Databases.Upgrades
{
    public enum PerkType
    {
        Trait,
        Status,
        Internal,
        Condition
    }
}
