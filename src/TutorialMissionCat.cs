/*
 * Runs the cat tutorial as one ordered list of MissionTask entries. Each entry has a rising Group
 * number, translation keys for its text, and a completion test: a PlayerAction, a CustomCondition,
 * or both. Optional OnStart and OnEnd hooks fire SignalBus events that lock or unlock game
 * features and show or hide guide arrows. SetTasks must run first: it locks buildings, subscribes
 * CheckPhotoEvent and fills Tasks, and UpdateIcons then writes into Tasks[0]. Shared fields carry
 * state between tasks: the cage bowls found when task9 ends, the photo flag read by task24, and a
 * one-time scene-search flag. EndMisssion, set as OnEndMission, undoes the tutorial locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using UnityEngine;
using System.Text;

public class TutorialMissionCat : IMission
{
    /// <summary>
    /// Zenject fills these collaborators through field injection; this class never assigns them
    /// itself.
    /// </summary>
    [Inject]
    private readonly ItemsOnSceneDataBase _itemsOnScene;
    [Inject]
    private readonly SignalBus _signalBus;
    [Inject]
    private readonly MyAnimalsDataBase _myAnimals;
    [Inject]
    private readonly PlayerInfo _player;
    [Inject]
    private readonly PhotosDatabase _photos;
    [Inject]
    private readonly DiContainer _diContainer;
    [Inject]
    private readonly ItemsFiles _itemsFiles;
    [Inject]
    private readonly AnimalsFiles _animalsFiles;
    [Inject]
    private readonly KeyIconHandler _keyIconHandler;
    [Inject]
    private readonly GameplaySettings _gameplaySettings;
    /// <summary>
    /// Only CheckPhotoEvent sets this, when the tutorial animal is photographed, and only
    /// Task24Custom reads it. SetTasks does not reset it.
    /// </summary>
    private bool _photoOfAnimal = false;
    /// <summary>
    /// Lets Task9Custom call FindAnimalsOnScene at most once per SetTasks run, even if that scan
    /// finds nothing. SetTasks sets it back to false.
    /// </summary>
    private bool _doNotSearchForAnimalsOnScene = false;

    /// <summary>
    /// Null until task9's OnEnd finds the bowls under the cat cage. Task15Start, Task15End and
    /// Task16End use them as arrow targets, and EndMisssion makes them pickable again.
    /// </summary>
    private GameObject spawnedFoodBowl;
    private GameObject spawnedWaterBowl;

    public string MissionPassedText { get; set; }
    public List<MissionTask> Tasks { get; set; }
    public int TaskIndex { get; set; }
    public Action OnEndMission { get; set; }
    public bool Initialized { get; set; }

    public void LoadValues(MissionSaveValues values)
    { }

    public MissionSaveValues SaveValues()
    {
        return null;
    }

    /// <summary>
    /// Adds the tasks in the order they are meant to run. Group values never fall along the list;
    /// they go from 0 up to 11.
    /// </summary>
    public void SetTasks()
    {
        // The building and furnished-building locks are sent before any task exists, so the player
        // starts with them already locked.
        LockBuildings();
        _signalBus.Fire(new ToggleLockFurnishedBuildingsEvent() { Lock = true });
        _signalBus.Fire(new ToggleBlockAnimalDiseaseEvent() { Block = true });
        // From here on, CheckPhotoEvent sees every PassActionEvent on the bus, which is how a
        // photo of the tutorial animal reaches _photoOfAnimal.
        _signalBus.Subscribe<PassActionEvent>(CheckPhotoEvent);
        ((IMission)this).MissionPassedText = TranslationKeys.AllTasksCompleted;
        ((IMission)this).Tasks = new List<MissionTask>();
        ((IMission)this).OnEndMission = EndMisssion;
        ((IMission)this).Initialized = true;
        // Lets Task9Custom scan the scene again when the mission is set up again.
        _doNotSearchForAnimalsOnScene = false;

        // Its OnStart puts the game into tutorial mode and offers exactly one cat to take in.
        // UpdateIcons also fills this task's Parameters with the movement-key icons.
        MissionTask task1a = new MissionTask()
        {
            Group = 0,
            ShortDescription = TranslationKeys.MisionTask1a,
            RequiredAction = PlayerAction.EnterPetsToTakeIn,
            OnStart = ForTask1a
        };

        ((IMission)this).Tasks.Add(task1a);

        // The computer arrow hidden here was turned on by Task1Start, which task1a's OnStart runs.
        MissionTask task1b = new MissionTask()
        {
            Group = 0,
            ShortDescription = TranslationKeys.MisionTask1b,
            RequiredAction = PlayerAction.TakeAnAnimal,
            OnEnd = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Other_Computer, Show = false });
            },
        };

        ((IMission)this).Tasks.Add(task1b);

        MissionTask task2 = new MissionTask()
        {
            Group = 0,
            ShortDescription = TranslationKeys.MisionTask1c,
            RequiredAction = PlayerAction.VanWithAnimalCame,
        };

        ((IMission)this).Tasks.Add(task2);

        // Finishes only while the player is holding the tutorial animal itself, not any other held
        // object.
        MissionTask task3 = new MissionTask()
        {
            Group = 0,
            ShortDescription = TranslationKeys.MisionCatTask1d,
            CustomCondition = IsAnimalInOurHands,
        };

        ((IMission)this).Tasks.Add(task3);

        // Guides the player to the level 1 cat cage. Task9Custom counts the cat as placed only
        // once it is in the cage and the player's hands are empty.
        MissionTask task9 = new MissionTask()
        {
            Group = 1,
            ShortDescription = TranslationKeys.MissionCatTask9,
            LongDescription = TranslationKeys.MissionTask9Modal,
            PauseOnStart = true,
            OnStart = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Furniture_CatCageLevel1, Show = true });
            },
            CustomCondition = Task9Custom,
            OnEnd = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Furniture_CatCageLevel1, Show = false });
                // Raises the animal's general status and hides the vet-table arrow.
                BoostAnimalGeneralStatus();

                // Takes the cage from the first entry of GetAnimals rather than from
                // GetTutorialAnimal. The cage's ItemsParent must hold children named exactly
                // "WaterBowl" and "FoodBowl", because Find gives null for a missing name and
                // .gameObject would then throw.
                Transform cageParent = _myAnimals.GetAnimals()[0].AnimalInfo.AnimalCageInfo.MyCage.GetComponent<Location>().ItemsParent;
                spawnedWaterBowl = cageParent.Find("WaterBowl").gameObject;
                spawnedFoodBowl = cageParent.Find("FoodBowl").gameObject;

                // Locks both bowls in place for the rest of the tutorial; EndMisssion sets them
                // pickable again.
                spawnedFoodBowl.GetComponent<Interactable>().Pickable = false;
                spawnedWaterBowl.GetComponent<Interactable>().Pickable = false;
            },
        };

        ((IMission)this).Tasks.Add(task9);

        // Task10Start shows only cat food and the water bottle in the shop and points at the
        // computer. The task completes on EnterComputer.
        MissionTask task10 = new MissionTask()
        {
            OnStart = Task10Start,
            Group = 2,
            LongDescription = TranslationKeys.MissionTask10Modal,
            ShortDescription = TranslationKeys.MissionTask10,
            PauseOnStart = true,
            OnEnd = () => _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Other_Computer, Show = false }),
            RequiredAction = PlayerAction.EnterComputer,
        };

        ((IMission)this).Tasks.Add(task10);

        // Completes when the cat food is bought; Task11End then hides that item from the shop
        // again.
        MissionTask task11 = new MissionTask()
        {
            Group = 2,
            ShortDescription = TranslationKeys.MissionTask11,
            OnEnd = Task11End,
            ItemID = ItemID.Food_Cat_Food_lvl1,
            RequiredAction = PlayerAction.Buy
        };

        ((IMission)this).Tasks.Add(task11);

        // Same pattern as task11, for the water bottle.
        MissionTask task12 = new MissionTask()
        {
            Group = 2,
            ShortDescription = TranslationKeys.MissionTask12,
            OnEnd = Task12End,
            ItemID = ItemID.Accessories_WaterBottle,
            RequiredAction = PlayerAction.Buy
        };

        ((IMission)this).Tasks.Add(task12);

        // Has no text and a condition that is always true, so it adds no wait of its own. Its real
        // job is the OnStart that sends LOCK_EVERYTHING to the shop once both purchases are done.
        MissionTask task3a = new MissionTask()
        {
            Group = 3,
            ShortDescription = "",
            CustomCondition = () => true,
            OnStart = () =>
            {
                _signalBus.Fire(new ShowHideItemsByIDInShopEvent() { ID = ItemID.LOCK_EVERYTHING });
            },
        };

        ((IMission)this).Tasks.Add(task3a);

        // Waits for the delivery drone to arrive, and pauses with a modal when it starts.
        MissionTask missionTask12b = new MissionTask()
        {
            Group = 4,
            ShortDescription = TranslationKeys.MissionTask12b,
            RequiredAction = PlayerAction.DroneCame,
            LongDescription = TranslationKeys.MissionTask12bModal,
            PauseOnStart = true
        };

        ((IMission)this).Tasks.Add(missionTask12b);

        // Task13Start points at the delivery. Besides the TakeFromPackage action, the condition
        // holds once any cat food item exists on the scene (count greater than 0).
        MissionTask task13 = new MissionTask()
        {
            OnStart = Task13Start,
            Group = 4,
            ShortDescription = TranslationKeys.MissionTask13,
            RequiredAction = PlayerAction.TakeFromPackage,
            ItemID = ItemID.Food_Cat_Food_lvl1,
            CustomCondition = () => _itemsOnScene.GetAllItemsByID(ItemID.Food_Cat_Food_lvl1).Count > 0
        };

        ((IMission)this).Tasks.Add(task13);

        // Same as task13 for the water bottle, without its own OnStart; the delivery arrow from
        // Task13Start stays up until Task15Start hides it.
        MissionTask task14 = new MissionTask()
        {
            Group = 4,
            ShortDescription = TranslationKeys.MissionTask14,
            RequiredAction = PlayerAction.TakeFromPackage,
            CustomCondition = () => _itemsOnScene.GetAllItemsByID(ItemID.Accessories_WaterBottle).Count > 0,
            ItemID = ItemID.Accessories_WaterBottle
        };

        ((IMission)this).Tasks.Add(task14);

        // Task15Start shows arrows on both bowls, but Task15End removes only the food bowl arrow.
        // The water bowl arrow stays until task16 ends.
        MissionTask task15 = new MissionTask()
        {
            Group = 5,
            OnStart = Task15Start,
            OnEnd = Task15End,
            ShortDescription = TranslationKeys.MissionTask15,
            CustomCondition = IfFoodBowlIsFull,
            RequiredAction = PlayerAction.FoodBowlFilled
        };

        ((IMission)this).Tasks.Add(task15);

        MissionTask task16 = new MissionTask()
        {
            Group = 5,
            OnEnd = Task16End,
            ShortDescription = TranslationKeys.MissionTask16,
            CustomCondition = IfWaterBowlIsFull,
            RequiredAction = PlayerAction.WaterBowlFilled
        };

        ((IMission)this).Tasks.Add(task16);

        // Task17Custom waits until both hunger and thirst are above 70. OnEnd spawns the laser toy
        // with an arrow on it, boosts the animal, and turns off the always-hungry-and-thirsty mode
        // that Task1Start turned on.
        MissionTask task17 = new MissionTask()
        {
            Group = 6,
            LongDescription = TranslationKeys.MissionTask17Modal,
            ShortDescription = TranslationKeys.MissionTask17,
            CustomCondition = Task17Custom,
            OnEnd = () =>
            {
                Task17End();
                BoostAnimalGeneralStatus();
                _signalBus.Fire(new ToggleAnimalAlwaysHungryThirstyEvent() { Enable = false });
            },
            PauseOnStart = true
        };

        ((IMission)this).Tasks.Add(task17);

        // Completes on the PetAnimal action and then boosts general status again.
        MissionTask task18 = new MissionTask()
        {
            Group = 6,
            ShortDescription = TranslationKeys.MissionCatTask18,
            RequiredAction = PlayerAction.PetAnimal,
            OnEnd = BoostAnimalGeneralStatus
        };

        ((IMission)this).Tasks.Add(task18);

        // Completes on the Play action; Task19End hides the laser arrow and boosts the animal.
        MissionTask task19 = new MissionTask()
        {
            Group = 6,
            OnEnd = Task19End,
            ShortDescription = TranslationKeys.MissionCatTask19,
            RequiredAction = PlayerAction.Play
        };

        ((IMission)this).Tasks.Add(task19);

        // Task21Start points at the computer, sends a shop event for the camera and turns off
        // infinite food and water. Task21End hides the arrow and locks the shop again.
        MissionTask task21 = new MissionTask()
        {
            LongDescription = TranslationKeys.MissionCatTask21Modal,
            Group = 7,
            OnStart = Task21Start,
            OnEnd = Task21End,
            ShortDescription = TranslationKeys.MissionTask21,
            ItemID = ItemID.Accessories_Camera,
            RequiredAction = PlayerAction.Buy,
            PauseOnStart = true
        };

        ((IMission)this).Tasks.Add(task21);

        MissionTask task22 = new MissionTask()
        {
            Group = 7,
            ShortDescription = TranslationKeys.MissionTask22,
            RequiredAction = PlayerAction.DroneCame
        };

        ((IMission)this).Tasks.Add(task22);

        // Reuses Task13Start to point at the delivery again; Task23End hides that arrow once the
        // camera is taken from the package.
        MissionTask task23 = new MissionTask()
        {
            Group = 7,
            OnStart = Task13Start,
            OnEnd = Task23End,
            ShortDescription = TranslationKeys.MissionTask23,
            RequiredAction = PlayerAction.TakeFromPackage,
            ItemID = ItemID.Accessories_Camera
        };

        ((IMission)this).Tasks.Add(task23);

        // Only becomes true after CheckPhotoEvent has seen a TakeAPhoto action whose caller is the
        // tutorial animal's GameObject.
        MissionTask task24 = new MissionTask()
        {
            Group = 8,
            ShortDescription = TranslationKeys.MissionTask24,
            CustomCondition = Task24Custom
        };

        ((IMission)this).Tasks.Add(task24);

        // Needs a stored photo of the tutorial animal that has ComputerVisible set.
        MissionTask task25 = new MissionTask()
        {
            Group = 8,
            ShortDescription = TranslationKeys.MissionTask25,
            CustomCondition = Task25Custom
        };

        ((IMission)this).Tasks.Add(task25);

        // Task26Start points at the computer and unlocks putting animals up for adoption, which
        // Task1Start had locked.
        MissionTask task26 = new MissionTask()
        {
            Group = 9,
            OnStart = Task26Start,
            OnEnd = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Other_Computer, Show = false });
            },
            ShortDescription = TranslationKeys.MissionCatTask26,
            RequiredAction = PlayerAction.EnteredPutForAdoptScreen,
        };
        // Set after construction because the lambda needs the task26 variable, which cannot be
        // read inside its own initializer. The condition is true once the next task in the list,
        // task27, is Done, so finishing task27 also satisfies task26.
        task26.CustomCondition = () => Task26Custom(task26);

        ((IMission)this).Tasks.Add(task26);

        // Blocks cancelling the adoption ad while this stage runs; EndMisssion lifts the block.
        MissionTask task27 = new MissionTask()
        {
            Group = 9,
            OnStart = () =>
            {
                _signalBus.Fire(new ToggleBlockCancelAdEvent() { Enable = true });
            },
            ShortDescription = TranslationKeys.MissionTask27,
            RequiredAction = PlayerAction.PuttingUpForAdoption
        };

        ((IMission)this).Tasks.Add(task27);

        // Task31Start unlocks humans and forces their answer with NoTraits set, then waits for a
        // human to be matched with an animal.
        MissionTask task31 = new MissionTask()
        {
            Group = 10,
            ShortDescription = TranslationKeys.MissionTask31,
            OnStart = Task31Start,
            RequiredAction = PlayerAction.MatchHumanWithAnimal
        };

        ((IMission)this).Tasks.Add(task31);

        MissionTask task32 = new MissionTask()
        {
            Group = 10,
            ShortDescription = TranslationKeys.MissionTask32,
            RequiredAction = PlayerAction.VehicleArrive
        };

        ((IMission)this).Tasks.Add(task32);

        // Uses the same held-animal check as task3, this time so the cat can be carried to the
        // vehicle.
        MissionTask task33 = new MissionTask()
        {
            Group = 11,
            ShortDescription = TranslationKeys.MissionCatTask33,
            CustomCondition = IsAnimalInOurHands
        };

        ((IMission)this).Tasks.Add(task33);

        MissionTask task34 = new MissionTask()
        {
            Group = 11,
            ShortDescription = TranslationKeys.MissionCatTask34,
            RequiredAction = PlayerAction.StartPuttingAnimalInTheCarCat
        };

        ((IMission)this).Tasks.Add(task34);

        MissionTask task35 = new MissionTask()
        {
            Group = 11,
            ShortDescription = TranslationKeys.MissionTask35,
            RequiredAction = PlayerAction.VehicleGoneCat
        };

        ((IMission)this).Tasks.Add(task35);

        // Must come after the list is built, because UpdateIcons writes into Tasks[0].
        UpdateIcons();
    }

    /// <summary>
    /// Used by the OnEnd hooks of tasks 9, 17, 18 and 19. The status change needs a tutorial
    /// animal, but the vet-table arrow is hidden even when there is none.
    /// </summary>
    private void BoostAnimalGeneralStatus()
    {
        AnimalInfo animalInfo = _myAnimals.GetTutorialAnimal();

        if(animalInfo != null)
            animalInfo.InternalState.ModifyStatus(200, 5, AnimalNeedType.GeneralStatus, false);

        _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Furniture_Healing_VetTable, Show = false });
    }

    /// <summary>
    /// Puts the game into tutorial mode. It clears all cat, dog, puppy and kitten offers and locks
    /// new random ones, so only the cat that ForTask1a adds can appear. It also sets infinite food
    /// and water and always-hungry animals, and blocks saving with the Tutorial reason.
    /// </summary>
    private void Task1Start()
    {
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent() { ID = ItemID.LOCK_EVERYTHING });
        _signalBus.Fire(new ToggleLockEmailDeleteEvent() { Lock = true });
        _signalBus.Fire(new ToggleHumansEvent() { Lock = true });
        _signalBus.Fire(new ToggleLockFundsProcessEvent() { Lock = true });
        _signalBus.Fire(new ToggleLockPuttingToAdoptEvent() { Lock = true });
        _signalBus.Fire(new RemoveAllAnimalsToTakeEvent(AnimalType.Dog, AnimalType.Cat, AnimalType.Puppy, AnimalType.Kitten));
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(true, AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten));
        _signalBus.Fire(new ToggleInfinityFoodAndWaterEvent() { Enable = true });
        _signalBus.Fire(new ToggleThrowingOutEvent() { Enable = false });
        _signalBus.Fire(new ToggleBlockEnterBuildModeEvent() { Lock = true });
        _signalBus.Fire(new ToggleAnimalAlwaysHungryThirstyEvent() { Enable = true });
        _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Other_Computer, Show = true });
        _signalBus.Fire(new ToggleBlockSaveGameEvent() { Lock = true, Reason = BlockSavingReason.Tutorial });
        _gameplaySettings.DuringTutorial = true;
        _gameplaySettings.FreePlay = false;
    }

    private void ForTask1a()
    {
        // Runs before the cat is added; otherwise the RemoveAllAnimalsToTakeEvent sent here would
        // also remove it.
        Task1Start();

        // The cat starts with every status at 100 except Hunger and Thirst at 5, with no chance of
        // wounds, pounding or broken limbs, and an infinite Timer.
        AnimalToTakeInfo newAnimal = new AnimalToTakeInfo()
        {
            Name = GetPetName.GetRandomAnimalNameByType(AnimalType.Cat),
            Type = AnimalType.Cat.ToString(),
            ID = UnityEngine.Random.Range(0, _animalsFiles.Cats.Count),
            Health = 100,
            Cleanliness = 100,
            GeneralStatus = 100,
            Fun = 100,
            Bladder = 100,
            Hunger = 5,
            Thirst = 5,
            WoundChance = 0,
            IsWounded = false,
            PoundChance = 0,
            HasPoundedItem = false,
            BreakChance = 0,
            HasBrokenLimb = false,
            Timer = Mathf.Infinity,
            IsDirty = false,
            IsSick = false,
            IsHurt = false,
            IconID = _animalsFiles.GetRandomAnimalIconID(AnimalType.Cat)
        };

        // Sends the prepared cat into the list of animals to take in.
        _signalBus.Fire(new AddSpecifiedAnimalToTakeEvent() { AnimalToTakeInfo = newAnimal });
    }

    private void ForTask1aa()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Other_Computer, Show = false });
    }

    private bool ForTask1aa2()
    {
        if (_player.LocationChecker.CurrentLocation == LocationType.Office)
            return true;

        return false;
    }

    /// <summary>
    /// Compares references: true only when the object the player holds is the tutorial animal's
    /// Interaction, and false when there is no tutorial animal.
    /// </summary>
    private bool IsAnimalInOurHands()
    {
        AnimalInfo animalInfo = _myAnimals.GetTutorialAnimal();

        if (animalInfo != null && _player.PlayerHandle.HeldInteractable() == animalInfo.Interaction)
            return true;

        return false;
    }

    private bool Task4Custom()
    {
        if (_player.LocationChecker.CurrentLocation == LocationType.Surgery)
            return true;

        return false;
    }

    private void Task6Start()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Medical_Tweezer, Show = true });
    }

    private void Task6End()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Medical_Tweezer, Show = false });
    }

    /// <summary>
    /// Polled as task9's condition. When no animals are registered, it scans the scene once, then
    /// looks for the tutorial animal.
    /// </summary>
    private bool Task9Custom()
    {
        // The flag stops the scan from repeating on every poll if the first scan finds nothing.
        if (!_doNotSearchForAnimalsOnScene && _myAnimals.GetAnimals().Count == 0)
        {
            _doNotSearchForAnimalsOnScene = true;
            _myAnimals.FindAnimalsOnScene();
        }

        AnimalInfo animalInfo = _myAnimals.GetTutorialAnimal();

        if (animalInfo == null)
            return false;

        // Both must hold: the cat is inside a cat cage, and the player has already let go of it.
        if (animalInfo.LocationChecker.CurrentLocation == LocationType.CatCage && _player.PlayerHandle.HeldInteractable() == null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Opens the shop to just the two supplies the next tasks ask the player to buy.
    /// </summary>
    private void Task10Start()
    {
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent() { ID = ItemID.Food_Cat_Food_lvl1, Show = true });
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent() { ID = ItemID.Accessories_WaterBottle, Show = true });
        _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Other_Computer, Show = true });
    }

    private void Task11End()
    {
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent() { ID = ItemID.Food_Cat_Food_lvl1, Show = false });
    }

    private void Task12End()
    {
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent() { ID = ItemID.Accessories_WaterBottle, Show = false });
    }

    private void Task13Start()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Other_Delivery, Show = true });
    }

    /// <summary>
    /// Uses the bowls stored when task9 ended; the delivery arrow from Task13Start is hidden here
    /// because both packages have been taken.
    /// </summary>
    private void Task15Start()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent() { Target = spawnedFoodBowl, Show = true });
        _signalBus.Fire(new ToggleTutorialArrowEvent() { Target = spawnedWaterBowl, Show = true });
        _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Other_Delivery, Show = false });
    }

    private void Task15End()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent() { Target = spawnedFoodBowl, Show = false });
    }

    private void Task16End()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent() { Target = spawnedWaterBowl, Show = false });
    }

    /// <summary>
    /// Both needs must be above 70: Hunger 80 and Thirst 65 gives false, while 71 and 71 gives
    /// true.
    /// </summary>
    private bool Task17Custom()
    {
        AnimalInfo animalInfo = _myAnimals.GetTutorialAnimal();

        if (animalInfo.InternalState.Hunger > 70 && animalInfo.InternalState.Thirst > 70)
            return true;

        return false;
    }

    /// <summary>
    /// Builds the laser through the DiContainer so its injected fields are filled. It is placed at
    /// a fixed world position, turned 90 degrees about X, and has no parent. The arrow points at
    /// this new instance.
    /// </summary>
    private void Task17End()
    {
        GameObject prefab = _itemsFiles.GetPrefab(ItemID.Toy_Laser);
        GameObject laser = _diContainer.InstantiatePrefab(prefab,new Vector3(43.5f, 0, -27.7f),Quaternion.Euler(90, 0, 0), null);
        _signalBus.Fire(new ToggleTutorialArrowEvent() { Target = laser, Show = true });
    }

    /// <summary>
    /// Hides arrows by the laser's item ID rather than by the instance Task17End targeted.
    /// </summary>
    private void Task19End()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Toy_Laser, Show = false });
        BoostAnimalGeneralStatus();
    }

    /// <summary>
    /// Turning off infinite food and water from here on means the bowls are no longer refilled by
    /// tutorial mode.
    /// </summary>
    private void Task21Start()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Other_Computer, Show = true });
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent() { ID = ItemID.Accessories_Camera });
        _signalBus.Fire(new ToggleInfinityFoodAndWaterEvent() { Enable = false });
    }

    private void Task21End()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Other_Computer, Show = false });
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent() { ID = ItemID.LOCK_EVERYTHING });
    }

    private bool Task20Custom()
    {    
        if(_myAnimals.GetAnimals()[0].AnimalInfo.InternalState.GeneralStatusPercent >= 1)
            return true;

        return false;
    }

    /// <summary>
    /// Reads the task that follows missionTask in Tasks, so missionTask must not be the last entry.
    /// For task26 that is task27.
    /// </summary>
    private bool Task26Custom(MissionTask missionTask)
    {
        if (((IMission)this).Tasks[((IMission)this).Tasks.IndexOf(missionTask) + 1].Done)
            return true;

        return false;
    }

    /// <summary>
    /// Goes through every stored photo and stops at the first one that has ComputerVisible set and
    /// whose Animal is the tutorial animal. With no photos, it returns false.
    /// </summary>
    private bool Task25Custom()
    {
        for (int i = 0; i < _photos.GetPhotos().Count; i++)
        {
            if (_photos.GetPhotos()[i].ComputerVisible
                && _photos.GetPhotos()[i].Animal == _myAnimals.GetTutorialAnimal())
                return true;
        }

        return false;
    }

    private void Task23End()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Other_Delivery, Show = false });
    }

    private bool Task24Custom()
    {
        return _photoOfAnimal;
    }

    /// <summary>
    /// Unlocks putting animals up for adoption, which Task1Start locked, and points at the computer
    /// where that screen is reached.
    /// </summary>
    private void Task26Start()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Other_Computer, Show = true });
        _signalBus.Fire(new ToggleLockPuttingToAdoptEvent() { Lock = false });
    }

    private void Task29Start()
    {
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent() { ID = ItemID.LOCK_EVERYTHING });
    }

    private void Task31Start()
    {
        _signalBus.Fire(new ToggleHumansEvent() { Lock = false });
        _signalBus.Fire(new ForceHumanAnswerEvent() { NoTraits = true });
    }
   

    /// <summary>
    /// Subscribed in SetTasks and called for every PassActionEvent; only a TakeAPhoto action from
    /// the tutorial animal's own GameObject sets the flag.
    /// </summary>
    private void CheckPhotoEvent(PassActionEvent myEvent)
    {
        // Caller is tested as a Unity object, so both a null caller and a destroyed one return
        // here.
        if (!myEvent.Caller)
            return;

        // With no registered animals there is nothing to match, so it returns before looking up
        // the tutorial animal.
        if (_myAnimals.GetAnimals().Count == 0)
            return;

        AnimalInfo animalInfo = _myAnimals.GetTutorialAnimal();

        if (animalInfo == null)
            return;

        if (myEvent.Caller == animalInfo.gameObject && myEvent.Action == PlayerAction.TakeAPhoto)
        {
            _photoOfAnimal = true;
        }
    }

    /// <summary>
    /// True when any food bowl on the scene is at least 80 percent full, not only the one in the
    /// cage. For example, with a maximum of 100, an amount of 80 passes and 79 does not. Every
    /// object with this item ID must carry a FoodBowl component.
    /// </summary>
    private bool IfFoodBowlIsFull()
    {
        List<GameObject> foodBowls = _itemsOnScene.GetAllItemsByID(ItemID.Accessories_FoodBowl);

        if (foodBowls.Count == 0)
            return false;

        for (int i = 0; i < foodBowls.Count; i++)
        {
            FoodBowl itemScript = foodBowls[i].GetComponent<FoodBowl>();

            if (itemScript.GetAmount() >= itemScript._maxFoodAmount - (itemScript._maxFoodAmount * 0.2f))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Same 80 percent rule as IfFoodBowlIsFull, using WaterBowl and its _maxWater. With a maximum
    /// of 50, the amount must be at least 40.
    /// </summary>
    private bool IfWaterBowlIsFull()
    {
        List<GameObject> waterBowls = _itemsOnScene.GetAllItemsByID(ItemID.Accessories_WaterBowl);

        if (waterBowls.Count == 0)
            return false;

        for (int i = 0; i < waterBowls.Count; i++)
        {
            WaterBowl itemScript = waterBowls[i].GetComponent<WaterBowl>();

            if (itemScript.GetAmount() >= itemScript._maxWater - (itemScript._maxWater * 0.2f))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Runs through OnEndMission. It announces TutorialFinished, unlocks the shop and the features
    /// Task1Start locked, lifts the save block for the Tutorial reason, and clears the
    /// DuringTutorial setting.
    /// </summary>
    private void EndMisssion()
    {
        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.TutorialFinished });
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent() { ID = ItemID.UNLOCK_EVERYTHING });
        _signalBus.Fire(new ToggleThrowingOutEvent() { Enable = true });

        _signalBus.Fire(new ShowHideItemsByIDInShopEvent() { ID = ItemID.UNLOCK_EVERYTHING });
        _signalBus.Fire(new ToggleLockEmailDeleteEvent() { Lock = false });
        _signalBus.Fire(new ToggleHumansEvent() { Lock = false });
        _signalBus.Fire(new ToggleLockFundsProcessEvent() { Lock = false });
        _signalBus.Fire(new ToggleLockPuttingToAdoptEvent() { Lock = false });
        _signalBus.Fire(new RemoveAllAnimalsToTakeEvent() { Types = new List<AnimalType>() });
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false, AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten));
        _signalBus.Fire(new ToggleInfinityFoodAndWaterEvent() { Enable = false });
        _signalBus.Fire(new ToggleAnimalAlwaysHungryThirstyEvent() { Enable = false });
        _signalBus.Fire(new ToggleTutorialArrowEvent() { itemID = ItemID.Other_Computer, Show = false });
        _signalBus.Fire(new ToggleBlockSaveGameEvent() { Lock = false, Reason = BlockSavingReason.Tutorial });
        _signalBus.Fire(new ToggleBlockCancelAdEvent() { Enable = false });
        _signalBus.Fire(new ToggleBlockAnimalDiseaseEvent() { Block = true });

        _gameplaySettings.DuringTutorial = false;

        // Unity's null check skips a bowl that was never found because task9 did not end, or that
        // has been destroyed.
        if (spawnedFoodBowl)
            spawnedFoodBowl.GetComponent<Interactable>().Pickable = true;

        if (spawnedWaterBowl)
            spawnedWaterBowl.GetComponent<Interactable>().Pickable = true;
    }

    /// <summary>
    /// Sends a lock for each of the ten building modules listed here.
    /// </summary>
    private void LockBuildings()
    {
        _signalBus.Fire(new ToggleModulesEvent() { ID = ItemID.Building_HealingLevel1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent() { ID = ItemID.Building_WashingLevel1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent() { ID = ItemID.Building_OfficeLevel1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent() { ID = ItemID.Building_CatRunLevel1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent() { ID = ItemID.Building_DogRunLevel1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent() { ID = ItemID.Building_DogCagesLevel1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent() { ID = ItemID.Building_CatCagesLevel1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent() { ID = ItemID.Building_Carpot_TrashBin, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent() { ID = ItemID.Building_Warehouse1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent() { ID = ItemID.Building_PhotographerLvl1, Lock = true });
    }

    /// <summary>
    /// Joins four movement-key icons, for left, up, right and down with index arguments 0, 2, 4 and
    /// 6, into one string. That string is bound to the KeyIndex placeholder of the first task's
    /// text. Tasks must already be filled by SetTasks, or the Tasks[0] access throws.
    /// </summary>
    public void UpdateIcons()
    {
        StringBuilder stringBuilder = new StringBuilder();

        stringBuilder.Append(_keyIconHandler.GetInputIcon(InputActionIconIndexType.Moving, 0, 0, "left"));
        stringBuilder.Append(_keyIconHandler.GetInputIcon(InputActionIconIndexType.Moving, 0, 2, "up"));
        stringBuilder.Append(_keyIconHandler.GetInputIcon(InputActionIconIndexType.Moving, 0, 4, "right"));
        stringBuilder.Append(_keyIconHandler.GetInputIcon(InputActionIconIndexType.Moving, 0, 6, "down"));

        var ReplacementWords = new Dictionary<string, object>()
        {
            { TranslationKeys.KeyIndex, stringBuilder.ToString() }
        };

        ((IMission)this).Tasks[0].Parameters = ReplacementWords;
    }
}
