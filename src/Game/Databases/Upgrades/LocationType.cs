/*
 * Kinds of location, numbered from 0 with None as the default. The horse and general entries from
 * HorseBox onward follow the cat, dog, kitten and puppy ones.
 */
namespace Game.Databases.Upgrades
{
    public enum LocationType
    {
        None,
        CatCage,
        DogCage,
        DogRun,
        CatRun,
        WashingModule,
        WashingBuilding,
        Surgery,
        DogsBuilding,
        CatsBuilding,
        Office,
        KittyCage,
        PuppyCage,
        KittyRun,
        PuppyRun,
        KittyBuilding,
        PuppyBuilding,
        PhotographyBuilding,
        KittyAndPuppyBuilding,

        /// <summary>
        /// HorseBox is 19: None is 0 and the eighteen members above it take 1 to 18.
        /// </summary>
        HorseBox,
        HorseRun,
        Stable,
        Park,
        Building,
        Room
    }
}
