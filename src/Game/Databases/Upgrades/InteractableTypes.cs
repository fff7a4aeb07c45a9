/*
 * Names the kinds of interactable objects as int-backed values numbered from 0 in declaration
 * order. Default is first, so it is 0 and is also what an unset field or
 * default(InteractableTypes) holds.
 */
namespace Game.Databases.Upgrades
{
    public enum InteractableTypes
    {
        Default,
        Animal,
        WashingTool,
        FoodBowl,
        WaterBowl,
        Tap,
        Door,
        Bin,
        SurgeryTable,
        Dirt,
        Water,
        Poop,
        Urine,
        DirtOnWall,
        Scanner,
        TrashContainer,
        Gate,
        Vehicle,
        MailBox,
        MedicalTray,
        WashingPlace,
        Cage,
        PlaceAnimalArea,
        Carrier,
        HoseOnWall,
        LitterBox,
        PoopBag,
        Computer,
        Sink,
        PhotoTable,
        Tripod,
        Camera,
        KittensCage,
        Sponge,
        WashingPuppiesStation,
        FoodTrough,
        Leash,
        HorsePoop,
        HorsePoopBag,
        HorseLitterBox,
        HorseBridle,
        Saddle,
        Pillow,
        /// <summary>
        /// Hut is the last member, so it has the largest value; members added after it leave every
        /// earlier value unchanged.
        /// </summary>
        Hut
    }
}
