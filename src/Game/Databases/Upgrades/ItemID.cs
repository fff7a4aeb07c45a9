/*
 * Identifies items, buildings, furniture, decorations and a few special entries by name. No member
 * has an explicit value, so each int value comes only from its zero-based position in the
 * declaration order. UNASSIGNED is first, so it is 0 and is what an unset field or default(ItemID)
 * holds. A name's prefix groups it for readers only: nothing in this enum ties a member to an
 * ItemType or orders members by category or level, and members of one family are spread across the
 * list.
 */
namespace Game.Databases.Upgrades
{
    public enum ItemID
    {
        /// <summary>
        /// UNASSIGNED = 0, LOCK_EVERYTHING = 1, UNLOCK_EVERYTHING = 2. These, and later entries
        /// such as ANY, Outside, OutsideDecor and InsideDecor, get their values the same way as
        /// ordinary items, and this enum gives them no other handling.
        /// </summary>
        UNASSIGNED, LOCK_EVERYTHING, UNLOCK_EVERYTHING,

        /// <summary>
        /// Counting continues here: CleaningTools_Broom = 3, CleaningTools_Mop = 4,
        /// CleaningTools_WallCloth = 5.
        /// </summary>
        CleaningTools_Broom, CleaningTools_Mop, CleaningTools_WallCloth,
        Higiene_Sponge, Higiene_Brush, Higiene_Dryer, Higiene_GardenHose,
        Toys_Ball,
        /// <summary>
        /// Food_Dog_Food_lvl1 = 11 and Food_Cat_Food_lvl1 = 12. Their lvl2 and lvl3 forms are
        /// declared far below, so adding 1 to a level's value lands on an unrelated item, not on
        /// the next level.
        /// </summary>
        Food_Dog_Food_lvl1, Food_Cat_Food_lvl1,
        Medical_Bandage, Collecter_Blood, Medical_EyeDrops,
        Medical_Pills, Medical_Plaster_Bandaid, Medical_Razor,
        Medical_SyringeForSample, Medical_Syringe, Medical_Tweezer,
        Accessories_CameraNoPrint, Accessories_Camera, Decorations_Cup,
        Accessories_FoodBowl, Accesories_Lamp, Accesories_Leash,
        Accesories_LightSwitch, Decorations_Plant, Accessories_WaterBottle,
        Accessories_WaterBowl, Food_Bone, Food_Cookie, Food_SuperTreat,
        /// <summary>
        /// Other_PoopBag = 36 and Building_CatCagesLevel1 = 38, with Building_CatCagesLevel2 = 39
        /// on the next line. Building_CatCagesLevel3 comes much later, so the three levels are not
        /// a continuous run.
        /// </summary>
        Other_TrashBag, Other_PoopBag, Other_Poop, Building_CatCagesLevel1,
        Building_CatCagesLevel2, Building_DogCagesLevel1,
        Building_DogCagesLevel2, Building_HealingLevel1,
        Building_HealingLevel2, Building_Main, Building_Corridor1,
        Building_Storage, Building_WashingLevel1, Building_WashingLevel2,
        Building_DogYard, Medical_BoxOfSyringes, Other_Picture,
        Other_BigPicture, Building_CatYard, Furniture_Healing,
        /// <summary>
        /// Furniture_Desk = 55, ANY = 56, Outside = 57 and Furniture_DogCageLevel1 = 58. The three
        /// dog cage furniture levels are consecutive, 58 to 60, unlike the building levels.
        /// </summary>
        Furniture_Desk, ANY, Outside, Furniture_DogCageLevel1,
        Furniture_DogCageLevel2, Furniture_DogCageLevel3, WallModule_NormalWall,
        WallModule_Door, WallModule_Window, Carrier,
        Furniture_Healing_Lamp1, Furniture_WashingBigPool, Building_Corridor2,
        Furniture_Reception1, Furniture_ShelfBig1, Furniture_ShelfBig2,
        Furniture_WashingFaucet, Furniture_WashingPadlingPool,
        Furniture_WashingLongWall, Furniture_WashingShortWall,
        Furniture_WashingTallWall, Furniture_WashingWallWithShelf,
        Collecter_Saliva, Collecter_Poop, Probe_Blood, Probe_Poop,
        Probe_Saliva, Medical_Suppository, Medical_VeterinaryFood,
        Medical_Shampoo, Medical_Ointment, Other_Distributor,
        Other_DistributorBin, Other_Dirt, Other_Puddle, Other_Urin,
        Other_Vomit, Furniture_CatCageLevel1, Furniture_CatCageLevel2,
        Furniture_CatCageLevel3, Toys_DogBone, Medical_StuckPlaster,
        Medical_BoxOfSuppositories, Medical_BoxOfBloodProbes,
        Medical_BoxOfPlasters, Accessories_LitterBox, Toy_Laser, Other_GritBag,
        Hairball, Medical_BoxOfSyringesForSample, Accesories_CatTree,
        Medical_SurgeryTable, Other_Computer, Other_Scanner, Other_TrashBin,
        Other_TrashContainer, Other_Delivery, Other_MailBox, Medical_Tray,
        /// <summary>
        /// Building_CatCagesLevel3 and Building_DogCagesLevel3 are declared here, well after their
        /// Level1 and Level2 forms near the top, so neither is its Level2 value + 1.
        /// </summary>
        Sink, Other_DroneLandingPad, Building_CatCagesLevel3,
        Building_DogCagesLevel3, Building_OfficeLevel1, Building_OfficeLevel2,
        Building_OfficeLevel3, Building_HealingLevel3, Building_Warehouse1,
        Building_Warehouse2, Building_Warehouse3, Building_WashingLevel3,
        Building_DogRunLevel1, Building_DogRunLevel2, Building_DogRunLevel3,
        /// <summary>
        /// Building_DogRunLevel1 to Level3 and Building_CatRunLevel1 to Level3 are each three
        /// consecutive values, so within these runs the level number does follow the value.
        /// </summary>
        Building_CatRunLevel1, Building_CatRunLevel2, Building_CatRunLevel3,

        Furniture_CarpetSmallRed, Furniture_CarpetBigRed,
        Furniture_CarpetSmallGreen, Furniture_CarpetBigGreen,
        Furniture_CarpetSmallBlue, Furniture_CarpetBigBlue,
        Furniture_CarpetSmallYellow, Furniture_CarpetBigYellow,
        Furniture_CarpetSmallVanilla, Furniture_CarpetBigVanilla,
        Furniture_Healing_Shelf1, Furniture_Healing_Shelf2,
        Furniture_Healing_Shelf3, Furniture_Healing_Shelf4,
        Furniture_Healing_Shelf5, Furniture_Healing_Cabinet,
        Furniture_Healing_VetTable, Furniture_Washing_WashingMachine,
        Furniture_Washing_WashingShelf, Furniture_Office_OfficeChair,
        Furniture_Chair, Furniture_Office_ComputerDesk1,
        Furniture_Office_ComputerDesk2, Furniture_Office_ShelfLong,
        Furniture_Office_ShelfSmall1, Furniture_Office_ShelfSmall2,
        Furniture_Office_Wardrobe1, Furniture_Office_Wardrobe2,
        Furniture_Washing_WashingPool, Furniture_Office_ComputerWithDesk,
        Furniture_Outside_GrassPlane1, Furniture_Outside_GrassPlane2,
        Furniture_Outside_GrassPlane3, Furniture_Outside_GrassPlane4,
        Furniture_Outside_GrassPlane5, Furniture_Outside_GrassPlane6,
        Furniture_Outside_GrassPlane7, Furniture_Outside_GrassPlane8,
        Furniture_Outside_TreePlane1, Furniture_Outside_TreePlane2,
        Furniture_Outside_TreePlane3, Furniture_Outside_OutsideLamp,
        Furniture_Outside_FenceBrick, Furniture_Outside_FenceMetal,

        Accessories_MegaFoodBowl, Accessories_MegaWaterBowl,
        Decorations_Plant2, Decorations_Plant3, Decorations_Plant4,
        Decorations_Books_red, Decorations_Books_blue, Decorations_Box_Closed,
        Decoratios_Box_Open, Decorations_Towel_laying,
        Decorations_Towel_rolled, Building_Carpot_TrashBin,
        Furniture_PhotoTable, Furniture_Softbox, Furniture_PhotoStation,
        /// <summary>
        /// Food_Dog_Food_lvl2 and lvl3 are consecutive and are followed by the two cat levels, but
        /// the lvl1 of each sits near the top with a much smaller value.
        /// </summary>
        Furniture_CameraTripod, Food_Dog_Food_lvl2, Food_Dog_Food_lvl3,
        Food_Cat_Food_lvl2, Food_Cat_Food_lvl3,

        Toys_Dog_Chicken, Toys_Dog_Chewing1, Toys_Dog_Chewing2, Toys_Dog_Ball2,
        Toys_Dog_Plushie,

        Furniture_Dogs_LairBlue, Furniture_Dogs_LairCream,
        Furniture_Dogs_LairRed, Furniture_Dogs_LairYellow,
        Furniture_Dogs_LairPurple, Furniture_Dogs_LairGreen,

        Decorations_PillowCream1, Decorations_PillowPink,
        Decorations_PillowJeans, Decorations_PillowMoro,
        Decorations_PillowPurple, Decorations_PillowCream2,

        Decorations_Dogs_Hut1, Decorations_Dogs_Hut2, Decorations_Dogs_Hut3,
        Decorations_Dogs_Hut4, Decorations_Dogs_Hut5, Decorations_Dogs_Hut6,

        /// <summary>
        /// These two are separate members from the _Small dispensers declared at the very end, and
        /// each has its own value.
        /// </summary>
        Accessories_Auto_FoodDispenser, Accessories_Auto_WaterDispenser,

        Furniture_Outside_Pavilion, Furniture_Outside_HighBrickFence,
        Furniture_Outside_LongTreePot, Furniture_Outside_RoundTreePot,
        Furniture_Office_BookShlef, Furniture_Washing_ShelfWithTowels,
        Furniture_Outside_WaterBarrel, Furniture_Outside_RainwaterTank,
        Furniture_Washing_WashingMachine_Blue,
        Furniture_Office_ShelfLong2, Furniture_Healing_cabinet_Orange,

        Toys_Cat_MouseOnSpring1, Toys_Cat_MouseOnSpring2,
        Toys_Cat_BallOnSpring1, Toys_Cat_BallOnSpring2, Toys_Cat_BallOnSpring3, Toys_Cat_BallOnSpring4,

        Decoration_Cat_Hut1Blue, Decoration_Cat_Hut1Cream, Decoration_Cat_Hut1Pink,
        Decoration_Cat_Hut1Red,

        Toys_Cat_SpringBall, Toys_Cat_SpringBallWithFeathers,
        Toys_Cat_SpringMouse, Toys_Cat_SpringMouseWithFeathers,

        /// <summary>
        /// BigTrash, SmallTrash and Other_SmallTrashBag are consecutive; Other_SmallTrashBin is
        /// declared separately, after the photographer buildings.
        /// </summary>
        BigTrash, SmallTrash, Other_SmallTrashBag,

        PictureFrame1, PictureFrame2, PictureFrame3, PictureFrame4,
        PictureFrame5,

        /// <summary>
        /// Warehouse_Interactable and Warehouse_interactable differ only in letter case. C# names
        /// are case-sensitive, so these are two distinct members with consecutive values, and a
        /// name lookup that ignores case matches both spellings.
        /// </summary>
        Warehouse_Interactable, Warehouse_interactable,
        Furniture_BackgroundRollOpen, Furniture_WallMonitor,

        Building_PhotographerLvl1, Building_PhotographerLvl2,

        Other_SmallTrashBin,

        /// <summary>
        /// The Unused members hold value slots like any other member, so removing or reordering
        /// them would shift the value of every member declared after them. Unused0 follows Unused9,
        /// so it is Unused9 + 1 and Unused10 is Unused9 + 2: the number in a name does not give its
        /// order.
        /// </summary>
        Unused, Unused1, Unused2, Unused3, Unused4, Unused5,
        Unused6, Unused7, Unused8, Unused9, Unused0, Unused10,

        Decoration_Basket, Decoration_PalmTree, Decoration_Pumpkin,
        Decoration_ChristmasTree_small, Decoration_Board_AdoptMe,
        Decoration_Board_ILoveYou,

        Decorations_Jar_ChristmassLamps, Decorations_Vase_CatShape,
        Decorations_Vase_Empty_RoundShape, Decorations_Vase_Empty_SeashellShape,
        Decorations_Candles, Decorations_Origami_Crane, Decorations_Calendar,
        Decorations_SoapDish, Decorations_Board_CatHome, Decorations_Board_DogHome,

        Furniture_Armchair, Furniture_Couch, Furniture_CoffeTable,
        Furniture_FloorLamp, Furniture_PuffChair_Big, Furniture_PuffChair_Small,
        Furniture_WickerLaundryBasket_Tall, Furniture_Outside_OldStyleLamp,
        Furniture_Outside_Wooden_bench, Furniture_Outside_WoodenArch, Furniture_Outside_DecorativeStones_Big,
        Furniture_Outside_DecorativeStones_Small, Furniture_Photographer_EqipmentCase,
        Furniture_Shelf_Narrow_Upright, Furniture_Shelf_Narrow_Upright_Tall, Furniture_Shelf_Wide_Low,
        Furniture_Wardrobe_Wide_WithShelfs, Furniture_PuppyCage, Furniture_KittenCage,

        Higiene_CleaningTissue,

        Building_PuppyBuildinglvl1, Building_PuppyBuildinglvl2,
        Building_KittensBuildinglvl1, Building_KittensBuildinglvl2,
        Building_PuppyAndKittensBuildinglvl3,

        Decorations_Award_WinLocalRanking, Decorations_Award_WinRegionalRanking,
        Decorations_Award_WinGlobalRanking,

        Furniture_CarpetTeddyBear, Furniture_CarpetPuzzle, Furniture_CarpetDogPaw,
        Furniture_CarpetHeart, Furniture_CarpetRoundFur, Furniture_CarpetElipse,
        Furniture_ToyChestGreen, Furniture_ToyChestYellow, Furniture_ToyChestBlue,
        Furniture_CoutchModernLightBlue, Furniture_CoutchBrown, Furniture_CoutchBlue,
        Furniture_ArmchairModernLightBlue, Furniture_ArmchairBrown, Furniture_ArmchairBlue,
        Furniture_PouffeRound, Furniture_Pouffesquared, Furniture_FloorLampTwoShades,
        Furniture_FloorLampRoundShade, Furniture_FloorLampSquareShade, Furniture_FloorLampConeShade,
        Furniture_FloorLampFlatShade, Furniture_RackLoftWide, Furniture_RackLoftNarrow, Furniture_RackStockroom,
        Furniture_PotCeramicTallSquare, Furniture_PotCeramicTallRound, Furniture_PotStandWood,
        Furniture_CoffetableRound, Furniture_CoffetableRectangle, Furniture_CoffetableRectangleGlazed,
        Furniture_CoffetableRoundGlazed, Furniture_CoffetableSmallSquaredGlazed, Furniture_CoffetableBigSquared,
        Furniture_CoffetableBigRectangleWithDrawers, Furniture_CoffetableBigRectangleWithGlazedShelf,
        Furniture_SimpleTable, Furniture_Stool, Furniture_StoolPadded, Furniture_ShelfPigeonHoleWide,
        Furniture_ShelfPigeonHoleNarrow, Furniture_ShelfPigeonHoleWithShelves, Furniture_DresserWithShelf,
        Furniture_BookcaseWithDrawers, Furniture_BookshelfSlanted, Furniture_DeskCorner, Furniture_LaundryBasket,
        Furniture_TableWithOrganizersBaskets, Furniture_ArchWithLamps, Decorations_LampBedsideRoundShade,
        Furniture_LairRoundBlanket, Furniture_CabinetWithBasketsLow, Furniture_CabinetWithBaskets,
        Furniture_CabinetWithBasketsDarkOak, Furniture_ChestOfDrawersNarrow, Furniture_WardrobeWithShelvesWideDarkOak,
        Furniture_WardrobeWithShelvesWide, Furniture_WardrobeNarrow, Furniture_WardrobeWithShelvesWideDogPaws,
        Furniture_BookcaseWithDrawersNarrow, Furniture_BookcaseWithDrawersWide, Furniture_BookcaseWithDrawersNarrowLow,
        Furniture_BookcaseWithLamps, Furniture_DresserWithShelfBasket,

        /// <summary>
        /// Medical_Syrope here and Medical_Syrup a few lines below are two separate members with
        /// different values.
        /// </summary>
        Medical_Syrope,

        /// <summary>
        /// Unused26 is declared between Unused20 and Unused21, so it is Unused20 + 1 and Unused21
        /// is Unused20 + 2. As in the earlier block, these slots count toward every later value.
        /// </summary>
        Unused11, Unused12, Unused13, Unused14, Unused15, Unused16, Unused17,
        Unused18, Unused19, Unused20, Unused26, Unused21, Unused22, Unused23,
        Unused24, Unused25,

        /// <summary>
        /// Higiene_Sponge2 and Higiene_Sponge3 are separate from Higiene_Sponge, which is 6; only
        /// these two are adjacent to each other.
        /// </summary>
        Higiene_Sponge2, Higiene_Sponge3,

        Medical_Syrup, Medical_EarCleaner,

        Accessories_FoodBowlPuppyKittenlvl1, Accessories_FoodBowlPuppyKittenlvl2, 
        Accessories_WaterBowlPuppyKittenlvl1, Accessories_WaterBowlPuppyKittenlvl2, 
        Furniture_ShelfPuppyWashing,

        /// <summary>
        /// Puppy and kitten food levels are declared in order, three each, so Food_PuppyFoodlvl2 is
        /// Food_PuppyFoodlvl1 + 1 and Food_KittenFoodlvl1 is Food_PuppyFoodlvl3 + 1.
        /// </summary>
        Food_PuppyFoodlvl1, Food_PuppyFoodlvl2, Food_PuppyFoodlvl3,
        Food_KittenFoodlvl1, Food_KittenFoodlvl2, Food_KittenFoodlvl3,

        Medical_PillSquaredShape, Medical_PillDogPawShape, Medical_PillHeartShape,

        Furniture_PuppyPlaypenlvl1, Furniture_PuppyPlaypenlvl2, Furniture_KittenPlaypenlvl1, Furniture_KittenPlaypenlvl2,

        /// <summary>
        /// OutsideDecor and InsideDecor are ordinary consecutive members; this enum does not group
        /// any other values under them.
        /// </summary>
        OutsideDecor, InsideDecor,

        Toy_LaserCloudPattern, Toy_LaserPawPattern, Toy_BallForPuppies, Decorations_AlligatorPlushie,

        Decoration_Gift, Decoration_SnowGlobe, Decoration_Cauldron, Decoration_Ghost, Decoration_Cake,
        Decoration_PawBalloon, Decoration_PetHouseStatue, Decoration_Pillow, Decoration_NewYearBalloon,
        Decoration_LoveBalloon, Decoration_RosesBouquet, Furniture_Outside_PartyTable,

        Decorations_PartyBalloon, Decorations_PartyBoard2, Decorations_PartyBoard1, Decorations_PartyConeHat,
        Decorations_PartyCup, Decorations_PartyCupCake, Decorations_PartyPlate, Other_DistributorWithBin,

        Decorations_Lantern, Decorations_SkullCandle, Decorations_WitchBroom, Furniture_Outside_SpookyTree, Furniture_Outside_Scarecrow,

        Furniture_Outside_Sleigh, Furniture_Outside_Snowman, Decorations_GingerbreadHouse, Decorations_Penguin, Decorations_Candy,

        Furniture_Outside_NewYearTable, Furniture_Outside_BarCart, Decorations_NewYearCandle, Decorations_NewYearCup, Decorations_NewYearPlate, Decorations_NewYearCake,

        Decorations_DiscoBall, Decorations_LuckyFish, Decorations_DancingLion, Decorations_MoneyTree, Decorations_Rabbit, Decorations_ChineseLantern,

        Furniture_Outside_ChineseCart,

        /// <summary>
        /// Building_Stablelvl1 to Building_Stablelvl3 are consecutive values; Food_HorseFood_lvl1
        /// is declared here, apart from its later levels.
        /// </summary>
        Food_HorseFood_lvl1, Other_HorseFeedHay, Furniture_WateringTrough, Furniture_FeedTrough, Accessories_Saddle, Building_Stablelvl1, Building_Stablelvl2, Building_Stablelvl3,

        Furniture_HorseBoxlvl1, Furniture_Gate, Hygiene_HorseBrush, Hygiene_HorseComb, Building_HorseFreeRunlvl1, Building_HorseFreeRunlvl2, Building_HorseFreeRunlvl3, Furniture_BacklessBench,

        Furniture_MobileTackBoxSmall, Furniture_Bench, Furniture_Wheelbarrow, Furniture_SaddleShelf, Furniture_StallMat, Furniture_DirectorChair, Furniture_Pole, Furniture_HorseShade, Other_SaltCube, Other_HorsePoop,

        Furniture_HorseCarpet1, Furniture_HorseCarpet2, Furniture_HorseCarpet3, Furniture_Boxwood, Furniture_PoleLamp, Furniture_SaddleRack, Furniture_Trunk, Furniture_HayBaleRound,

        Hygiene_HorsePoopBag, Hygiene_HorseShovel, Hygiene_HorseLitterBale, Other_HorseUrine, Other_DeliveryBoxBig, Other_LeadingHarness, Food_Carrot, Other_RidingHarness, Accessories_StylingSet, Medical_HorseSyringe, Medical_HorseSyringeForSample,

        /// <summary>
        /// Food_HorseFood_lvl2 and lvl3 come right after Medical_HorseBandage, so lvl2 is not
        /// Food_HorseFood_lvl1 + 1.
        /// </summary>
        Medical_HorseBandage, Food_HorseFood_lvl2, Food_HorseFood_lvl3,

        Decorations_ChocolatesBox, Decorations_StrawberryFloat, Decorations_TeddyBear, Furniture_Outside_ValentinesTable, Furniture_Outside_Fountain,

        Accessories_SportSaddleNavy, Accessories_SportSaddleRed, Accessories_SportSaddleWhite, Furniture_WashingStation, Furniture_OutdoorPhotoStation,

        Furniture_HorseJumpingFence, Furniture_HorseJumpingFence2, Furniture_HorseJumpingFence3, Furniture_RacingCone, Furniture_RacingBarrel, Furniture_JumpTire, Furniture_FreeStandingFlag, Furniture_MobileTrashContainer, 

        /// <summary>
        /// Accessories_Auto_WaterDispenser_Small is the last member and so has the largest value.
        /// Members added after it leave every existing value unchanged, while an insertion anywhere
        /// above shifts all values below that point.
        /// </summary>
        Other_Tablet, Other_hydrant, Other_ObjectToSmell, Accessories_Auto_FoodDispenser_Small, Accessories_Auto_WaterDispenser_Small
    }
}
