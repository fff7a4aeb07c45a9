/*
 * Treatment kinds numbered from 0: None is 0, Pills is 1, Injection is 2, and so on.
 */
namespace Game.Databases.Upgrades
{
    public enum Medicine
    {
        None, Pills, Injection, EyeDrops, CreamForSkinDisease,
        Suppository, VeterinaryFood, Electrolises, Shampoo, Bandage, Plaster,
        TakeOut, Syrup, EarCleaner
    }
}
