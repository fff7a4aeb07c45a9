/*
 * Module functions numbered from 0; Default is 0, and HorseStall, declared last, is 8.
 */
namespace Game.Databases.Upgrades
{
    public enum ModuleFunctionType
    {
        Default,
        CatCage,
        DogCage,
        Shower,
        Surgery,
        PhotoTable,

        KittenCage,
        PuppyCage,
        HorseStall
    }
}
