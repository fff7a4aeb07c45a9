/*
 * Runs the dog adoption tutorial as a scripted mission. SetTasks builds an ordered list of
 * MissionTask steps, and each step finishes on a required player action, a custom condition, or
 * both. Their OnStart and OnEnd callbacks lock or unlock game features by firing events on the
 * SignalBus, and they show or hide guide arrows and shop items. State shared across steps: the two
 * bowl references found when task9 ends, and the _photoOfAnimal flag set by the PassActionEvent
 * subscriber. UpdateIcons writes into Tasks[0], so it needs SetTasks to have run first;
 * EndMisssion, wired to OnEndMission, lifts most of the locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using System.Text;

/// <summary>
/// Implements IMission. Everything the tutorial changes in the game goes out through SignalBus
/// events or GameplaySettings flags, not through direct calls on other systems.
/// </summary>
public class TutorialMissionDog : IMission
{
    /// <summary>
    /// Filled by Zenject field injection after construction, so these fields are not usable inside
    /// a constructor.
    /// </summary>
    [Inject] private readonly ItemsOnSceneDataBase _itemsOnScene;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly MyAnimalsDataBase _myAnimals;
    [Inject] private readonly PlayerInfo _player;
    [Inject] private readonly PhotosDatabase _photos;
    [Inject] private readonly DiContainer _diContainer;
    [Inject] private readonly ItemsFiles _itemsFiles;
    [Inject] private readonly AnimalsFiles _animalsFiles;
    [Inject] private readonly KeyIconHandler _keyIconHandler;
    [Inject] private readonly GameplaySettings _gameplaySettings;

    /// <summary>
    /// Set only by CheckPhotoEvent, when the tutorial animal is the caller of a TakeAPhoto action;
    /// Task24Custom reports it as the completion of task32.
    /// </summary>
    private bool _photoOfAnimal;
    /// <summary>
    /// Set when task9 ends, from the children of the tutorial animal's cage. Task15Start, Task15End
    /// and Task16End point arrows at these objects, and EndMisssion makes them pickable again.
    /// </summary>
    private GameObject spawnedFoodBowl;
    private GameObject spawnedWaterBowl;
    /// <summary>
    /// One-shot guard so Task9Custom calls FindAnimalsOnScene at most once per SetTasks run;
    /// SetTasks resets it to false.
    /// </summary>
    private bool _doNotSearchForAnimalsOnScene;
    /// <summary>
    /// Used as a reward after several steps. It changes the tutorial animal's GeneralStatus only
    /// when that animal exists, but it hides the washing pool arrow in either case.
    /// </summary>
    private void BoostAnimalGeneralStatus()
    {
        AnimalInfo tutorialAnimal = _myAnimals.GetTutorialAnimal();

        if (tutorialAnimal)
        {
            tutorialAnimal.InternalState.ModifyStatus(200, 5, AnimalNeedType.GeneralStatus);
        }

        _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Furniture_WashingPadlingPool, Show = false });
    }
    /// <summary>
    /// Start of the first step: it puts the game into tutorial mode and offers one scripted dog.
    /// </summary>
    private void Task1Start()
    {
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.LOCK_EVERYTHING });
        _signalBus.Fire(new ToggleLockEmailDeleteEvent { Lock = true });
        _signalBus.Fire(new ToggleHumansEvent { Lock = true });
        _signalBus.Fire(new ToggleLockFundsProcessEvent { Lock = true });
        _signalBus.Fire(new ToggleLockPuttingToAdoptEvent { Lock = true });
        // The existing to-take lists are cleared and random arrivals are locked before the dog is
        // added at the end, so the scripted dog is the only offer fired after both.
        _signalBus.Fire(new RemoveAllAnimalsToTakeEvent(AnimalType.Dog, AnimalType.Cat, AnimalType.Puppy, AnimalType.Kitten));
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(true, AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten));
        _signalBus.Fire(new ToggleInfinityFoodAndWaterEvent { Enable = true });
        _signalBus.Fire(new ToggleAnimalAlwaysCleanEvent { Enable = true });
        _signalBus.Fire(new ToggleThrowingOutEvent { Enable = false });
        _signalBus.Fire(new ToggleBlockEnterBuildModeEvent {Lock = true });
        _signalBus.Fire(new ToggleBlockSaveGameEvent { Lock = true, Reason = BlockSavingReason.Tutorial });
        _signalBus.Fire(new ToggleAnimalAlwaysHungryThirstyEvent { Enable = true });
        _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Computer, Show = true });
        _gameplaySettings.DuringTutorial = true;
        _gameplaySettings.FreePlay = false;
        // All stats are 100 except Hunger and Thirst at 5. ID is drawn with the int Range
        // overload, whose upper bound is exclusive: with 4 dog entries it yields 0 to 3.
        AnimalToTakeInfo dogToTake = new AnimalToTakeInfo
        {
            Name = GetPetName.GetRandomAnimalNameByType(AnimalType.Dog),
            Type = AnimalType.Dog.ToString(),
            ID = UnityEngine.Random.Range(0, _animalsFiles.Dogs.Count),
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
            Timer = float.PositiveInfinity,
            IsDirty = false,
            IsSick = false,
            IsHurt = false,
            ToTakeHistoryKey = TranslationKeys.RandomToTakeHistoryKey(),
            IconID = _animalsFiles.GetRandomAnimalIconID(AnimalType.Dog)
        };
        _signalBus.Fire(new AddSpecifiedAnimalToTakeEvent { AnimalToTakeInfo = dogToTake });
    }
    /// <summary>
    /// OnEnd of task1aa: once the animal is taken, the computer arrow is no longer needed.
    /// </summary>
    private void ForTask1aa()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Computer, Show = false });
    }
    /// <summary>
    /// True only while the player's LocationChecker reports the Office.
    /// </summary>
    private bool ForTask1aa2()
    {
        if (_player.LocationChecker.CurrentLocation == LocationType.Office)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// True when the player's hand holds the tutorial animal's Interaction. It is false if there is
    /// no tutorial animal or the hand holds anything else. Both task1d and task10_10 use it as
    /// their condition.
    /// </summary>
    private bool IsAnimalInOurHands()
    {
        AnimalInfo tutorialAnimal = _myAnimals.GetTutorialAnimal();

        if (tutorialAnimal && _player.PlayerHandle.HeldInteractable() == tutorialAnimal.Interaction)
        {
            return true;
        }

        return false;
    }
    private bool Task9Custom()
    {
        //Don't want to search animals unless needed
        AnimalInfo myAnimal = _myAnimals.GetTutorialAnimal();

        // myAnimal was read before this search, so the call that triggers the search still returns
        // false. A later call reads the tutorial animal again after FindAnimalsOnScene has run.
        if (!_doNotSearchForAnimalsOnScene && myAnimal == null)
        {
            _doNotSearchForAnimalsOnScene = true;
            _myAnimals.FindAnimalsOnScene();
        }

        //Cant find animal
        if (myAnimal == null)
        {
            return false;
        }

        // Done only when the dog is in the DogCage location and the player has let go of it (the
        // hand holds nothing).
        if (myAnimal.LocationChecker.CurrentLocation == LocationType.DogCage && _player.PlayerHandle.HeldInteractable() == null)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Makes dog food and the water bottle visible in the shop, and points at the computer so the
    /// player goes to buy them.
    /// </summary>
    private void Task10Start()
    {
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.Food_Dog_Food_lvl1, Show = true });
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.Accessories_WaterBottle, Show = true });
        _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Computer, Show = true });
    }
    private void Task10End()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Computer, Show = false });
    }
    /// <summary>
    /// Once each purchase step ends, its item is hidden again, so the player cannot buy it twice.
    /// </summary>
    private void Task11End()
    {
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.Food_Dog_Food_lvl1, Show = false });
    }
    private void Task12End()
    {
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.Accessories_WaterBottle, Show = false });
    }
    private void Task12aEnd()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Delivery, Show = false });
    }
    /// <summary>
    /// Points arrows at both bowls found in task9's OnEnd, so task9 must have set them before
    /// task16 starts.
    /// </summary>
    private void Task15Start()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent { Target = spawnedFoodBowl, Show = true });
        _signalBus.Fire(new ToggleTutorialArrowEvent { Target = spawnedWaterBowl, Show = true });
        _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Delivery, Show = false });
    }
    private void Task15End()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent { Target = spawnedFoodBowl, Show = false });
    }
    private void Task16End()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent { Target = spawnedWaterBowl, Show = false });
    }
    /// <summary>
    /// Reads the first entry of GetAnimals(), so that list must hold at least one animal. Both
    /// needs must be strictly above 70: Hunger 71 with Thirst 80 gives true, while Hunger 70 gives
    /// false.
    /// </summary>
    private bool Task17Custom()
    {
        AnimalInfo animal = _myAnimals.GetAnimals()[0].AnimalInfo;

        if (animal.InternalState.Hunger > 70 && animal.InternalState.Thirst > 70)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Spawns a ball at a fixed world position through the DiContainer, so the new object's
    /// injected fields are filled, then points an arrow at it for the play step.
    /// </summary>
    private void Task17End()
    {
        GameObject toyAsset = _itemsFiles.GetPrefab(ItemID.Toys_Ball);
        GameObject dogToy = _diContainer.InstantiatePrefab(toyAsset, new Vector3(42.458f, 0.05f, -32.342f), default(Quaternion), null);
        _signalBus.Fire(new ToggleTutorialArrowEvent { Target = dogToy, Show = true });
    }
    /// <summary>
    /// Opens the camera for purchase and ends infinite food and water, so bowls now drain normally.
    /// </summary>
    private void Task21Start()
    {
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.Accessories_Camera, Show = true });
        _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Computer, Show = true});
        _signalBus.Fire(new ToggleInfinityFoodAndWaterEvent { Enable = false });
    }
    /// <summary>
    /// Relocks the whole shop after the camera is bought and removes the computer arrow.
    /// </summary>
    private void Task21End()
    {
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.LOCK_EVERYTHING });
        _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Computer, Show = false });
    }
    /// <summary>
    /// True once any photo flagged ComputerVisible shows the first animal from GetAnimals(). On
    /// success it also fires a hide for the arrow keyed by ItemID.UNASSIGNED.
    /// </summary>
    private bool Task25Custom()
    {
        for (int i = 0; i < _photos.GetPhotos().Count; i++)
        {
            if (_photos.GetPhotos()[i].ComputerVisible && _photos.GetPhotos()[i].Animal == _myAnimals.GetAnimals()[0].AnimalInfo)
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent { Show = false, itemID = ItemID.UNASSIGNED });
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Reports whether the task right after the given one is done, so task34 completes if the
    /// player reaches the adoption step directly. The given task must not be last. If it is not in
    /// the list, IndexOf gives -1 and Tasks[0] is checked instead.
    /// </summary>
    private bool Task26Custom(MissionTask missionTask)
    {
        if (Tasks[Tasks.IndexOf(missionTask) + 1].Done)
        {
            return true;
        }
        return false;
    }
    private bool Task24Custom()
    {
        return _photoOfAnimal;
    }
    /// <summary>
    /// Unlocks putting animals up for adoption, which Task1Start locked.
    /// </summary>
    private void Task26Start()
    {
        _signalBus.Fire(new ToggleLockPuttingToAdoptEvent { Lock = false });
    }
    /// <summary>
    /// Lets humans appear again and forces an answer with no traits, for the matching step.
    /// </summary>
    private void Task31Start()
    {
        _signalBus.Fire(new ToggleHumansEvent { Lock = false });
        _signalBus.Fire(new ForceHumanAnswerEvent { NoTraits = true });
    }
    /// <summary>
    /// Subscribed in SetTasks for every PassActionEvent. The guards skip events with no Caller, an
    /// empty animal list, or no tutorial animal before the caller is compared.
    /// </summary>
    private void CheckPhotoEvent(PassActionEvent myEvent)
    {
        if (!myEvent.Caller)
        {
            return;
        }

        if (_myAnimals.GetAnimals().Count == 0)
        {
            return;
        }

        AnimalInfo animalInfo = _myAnimals.GetTutorialAnimal();

        if (animalInfo == null)
        {
            return;
        }

        if (myEvent.Caller == animalInfo.gameObject && myEvent.Action == PlayerAction.TakeAPhoto)
        {
            _photoOfAnimal = true;
        }
    }
    /// <summary>
    /// Checks every food bowl on the scene, not only the cage's bowl. One is full at 80% of its
    /// maximum or more: with _maxFoodAmount 50 the bar is 50 - 10 = 40, so an amount of 40 passes.
    /// With no bowls it returns false.
    /// </summary>
    private bool IfFoodBowlIsFull()
    {
        List<GameObject> foodBowls = _itemsOnScene.GetAllItemsByID(ItemID.Accessories_FoodBowl);
        if (foodBowls.Count == 0)
        {
            return false;
        }

        for (int i = 0; i < foodBowls.Count; i++)
        {
            // Each object registered as Accessories_FoodBowl is expected to carry a FoodBowl
            // component.
            FoodBowl currentFoodBowl = foodBowls[i].GetComponent<FoodBowl>();

            if (currentFoodBowl.GetAmount() >= currentFoodBowl._maxFoodAmount - currentFoodBowl._maxFoodAmount * 0.2f)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Same 80% rule for water bowls: with _maxWater 100, an amount of 80 or more returns true.
    /// </summary>
    private bool IfWaterBowlIsFull()
    {
        List<GameObject> waterBowl = _itemsOnScene.GetAllItemsByID(ItemID.Accessories_WaterBowl);

        if (waterBowl.Count == 0)
        {
            return false;
        }

        for (int i = 0; i < waterBowl.Count; i++)
        {
            WaterBowl currentWaterBowl = waterBowl[i].GetComponent<WaterBowl>();

            if (currentWaterBowl.GetAmount() >= currentWaterBowl._maxWater - currentWaterBowl._maxWater * 0.2f)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Runs as OnEndMission. It announces TutorialFinished first, then fires unlock or disable
    /// events for most Task1Start and task-level locks, and clears the tutorial flag in
    /// GameplaySettings.
    /// </summary>
    private void EndMisssion()
    {
        _signalBus.Fire(new PassActionEvent { Action = PlayerAction.TutorialFinished });
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.UNLOCK_EVERYTHING });
        _signalBus.Fire(new ToggleThrowingOutEvent { Enable = true });
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.UNLOCK_EVERYTHING });
        _signalBus.Fire(new ToggleLockEmailDeleteEvent { Lock = false });
        _signalBus.Fire(new ToggleHumansEvent { Lock = false });
        _signalBus.Fire(new ToggleLockFundsProcessEvent { Lock = false });
        _signalBus.Fire(new ToggleLockPuttingToAdoptEvent { Lock = false });
        _signalBus.Fire(new RemoveAllAnimalsToTakeEvent(AnimalType.Dog, AnimalType.Cat, AnimalType.Puppy, AnimalType.Kitten));
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false, AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten));
        _signalBus.Fire(new ToggleInfinityFoodAndWaterEvent { Enable = false });
        _signalBus.Fire(new ToggleAnimalAlwaysHungryThirstyEvent { Enable = false });
        _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Computer, Show = false });
        _signalBus.Fire(new ToggleBlockSaveGameEvent { Lock = false, Reason = BlockSavingReason.Tutorial });
        _signalBus.Fire(new ToggleBlockCancelAdEvent { Enable = false });
        // Disease stays blocked here, the same value SetTasks set.
        _signalBus.Fire(new ToggleBlockAnimalDiseaseEvent { Block = true });
        _gameplaySettings.DuringTutorial = false;
        // The Unity bool check skips a bowl that was never set or has been destroyed.
        if (spawnedFoodBowl)
        {
            spawnedFoodBowl.GetComponent<Interactable>().Pickable = true;
        }
        if (spawnedWaterBowl)
        {
            spawnedWaterBowl.GetComponent<Interactable>().Pickable = true;
        }
    }
    /// <summary>
    /// Locks ten building modules for the length of the tutorial, before any task is built.
    /// </summary>
    private void LockBuildings()
    {
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_HealingLevel1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_WashingLevel1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_OfficeLevel1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_CatRunLevel1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_DogRunLevel1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_DogCagesLevel1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_CatCagesLevel1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_Carpot_TrashBin, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_Warehouse1, Lock = true });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_PhotographerLvl1, Lock = true });
    }

    public string MissionPassedText { get; set; }
    public List<MissionTask> Tasks { get; set; }
    public int TaskIndex { get; set; }
    public Action OnEndMission { get; set; }

    public bool Initialized { get; set; }

    /// <summary>
    /// The mission keeps no saved state. LoadValues ignores its input and SaveValues returns null,
    /// while Task1Start blocks game saving for the tutorial.
    /// </summary>
    public void LoadValues(MissionSaveValues values)
    {

    }
    public MissionSaveValues SaveValues()
    {
        return null;
    }
    /// <summary>
    /// Must run before UpdateIcons and before any task runs. Task order in the list matters,
    /// because Task26Custom finds the next task by index. Group values rise from 0 to 10 through
    /// the list.
    /// </summary>
    public void SetTasks()
    {
        LockBuildings();
        _signalBus.Fire(new ToggleLockFurnishedBuildingsEvent { Lock = true });
        _signalBus.Fire(new ToggleBlockAnimalDiseaseEvent { Block = true });
        // Subscribed here, so CheckPhotoEvent can flip _photoOfAnimal whenever a photo action is
        // fired, before or during the photo steps.
        _signalBus.Subscribe<PassActionEvent>(CheckPhotoEvent);
        MissionPassedText = TranslationKeys.AllTasksCompleted;
        Tasks = new List<MissionTask>();
        OnEndMission = EndMisssion;
        _doNotSearchForAnimalsOnScene = false;
        Initialized = true;

        //-----------TASK1-----------
        MissionTask task1a = new MissionTask
        {
            Group = 0,
            ShortDescription = TranslationKeys.MisionTask1a,
            OnStart = Task1Start,
            RequiredAction = PlayerAction.EnterPetsToTakeIn
        };
        Tasks.Add(task1a);
        MissionTask task1aa = new MissionTask
        {
            Group = 0,
            ShortDescription = TranslationKeys.MisionTask1b,
            RequiredAction = PlayerAction.TakeAnAnimal,
            OnEnd = () => ForTask1aa()
        };
        Tasks.Add(task1aa);
        MissionTask task1b = new MissionTask
        {
            Group = 0,
            ShortDescription = TranslationKeys.MisionTask1c,
            RequiredAction = PlayerAction.VanWithAnimalCame
        };
        Tasks.Add(task1b);
        MissionTask task1d = new MissionTask
        {
            Group = 0,
            ShortDescription = TranslationKeys.MisionDogTask1d,
            CustomCondition = () => IsAnimalInOurHands()
        };
        Tasks.Add(task1d);
        //-----------TASK2-----------
        MissionTask task9 = new MissionTask
        {
            Group = 1,
            LongDescription = TranslationKeys.MissionTask9Modal,
            ShortDescription = TranslationKeys.MissionDogTask9,
            PauseOnStart = true,
            OnStart = delegate { _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Furniture_DogCageLevel1, Show = true }); },
            CustomCondition = () => Task9Custom(),
            OnEnd = delegate
            {
                // After the dog is caged, this finds the bowls inside its cage by child names
                // under the cage Location's ItemsParent.
                _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Furniture_DogCageLevel1, Show = false });

                BoostAnimalGeneralStatus();

                AnimalInfo animal = _myAnimals.GetTutorialAnimal();
                if (animal)
                {
                    Transform rootAnchor = animal.AnimalCageInfo.MyCage.GetComponent<Location>().ItemsParent;
                    spawnedWaterBowl = rootAnchor.transform.Find("WaterBowl").gameObject;
                    spawnedFoodBowl = rootAnchor.transform.Find("FoodBowl").gameObject;
                }

                // Runs even when no tutorial animal was found, so the bowl fields must be set by
                // then. They stay unpickable until EndMisssion.
                spawnedFoodBowl.GetComponent<Interactable>().Pickable = false;
                spawnedWaterBowl.GetComponent<Interactable>().Pickable = false;
            }

        };
        Tasks.Add(task9);
        //-----------TASK3-----------
        MissionTask task10 = new MissionTask
        {
            OnStart = Task10Start,
            Group = 2,
            LongDescription = TranslationKeys.MissionTask10Modal,
            ShortDescription = TranslationKeys.MissionTask10,
            PauseOnStart = true,
            OnEnd = Task10End,
            RequiredAction = PlayerAction.EnterComputer
        };
        Tasks.Add(task10);
        MissionTask task11 = new MissionTask
        {
            Group = 2,
            ShortDescription = TranslationKeys.MissionTask11,
            OnEnd = Task11End,
            ItemID = ItemID.Food_Dog_Food_lvl1,
            RequiredAction = PlayerAction.Buy
        };
        Tasks.Add(task11);
        MissionTask task12 = new MissionTask
        {
            Group = 2,
            ShortDescription = TranslationKeys.MissionTask12,
            OnEnd = Task12End,
            ItemID = ItemID.Accessories_WaterBottle,
            RequiredAction = PlayerAction.Buy
        };
        Tasks.Add(task12);
        //-----------TASK4-----------
        MissionTask task13 = new MissionTask
        {
            Group = 3,
            ShortDescription = "",
            CustomCondition = delegate
            {
                return true;
            },
            OnStart = delegate
            {
                _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.LOCK_EVERYTHING });
            }
        };
        Tasks.Add(task13);
        MissionTask task13a = new MissionTask
        {
            Group = 4,
            ShortDescription = TranslationKeys.MissionTask12b,
            RequiredAction = PlayerAction.DroneCame,
            LongDescription = TranslationKeys.MissionTask12bModal,
            PauseOnStart = true
        };
        Tasks.Add(task13a);
        // Has both a required action and a condition; the condition is met once at least one dog
        // food item is registered on the scene.
        MissionTask task14 = new MissionTask
        {
            Group = 4,
            ShortDescription = TranslationKeys.MissionTask13,
            RequiredAction = PlayerAction.TakeFromPackage,
            ItemID = ItemID.Food_Dog_Food_lvl1,
            CustomCondition = () => _itemsOnScene.GetAllItemsByID(ItemID.Food_Dog_Food_lvl1).Count > 0
        };
        Tasks.Add(task14);
        MissionTask task14a = new MissionTask
        {
            Group = 4,
            ShortDescription = TranslationKeys.MissionTask14,
            RequiredAction = PlayerAction.TakeFromPackage,
            ItemID = ItemID.Accessories_WaterBottle,
            CustomCondition = () => _itemsOnScene.GetAllItemsByID(ItemID.Accessories_WaterBottle).Count > 0
        };
        Tasks.Add(task14a);
        //-----------TASK5-----------
        MissionTask task16 = new MissionTask
        {
            Group = 5,
            OnStart = Task15Start,
            ShortDescription = TranslationKeys.MissionTask15,
            CustomCondition = () => IfFoodBowlIsFull(),
            RequiredAction = PlayerAction.FoodBowlFilled,
            OnEnd = Task15End
        };
        Tasks.Add(task16);
        MissionTask task17 = new MissionTask
        {
            Group = 5,
            ShortDescription = TranslationKeys.MissionTask16,
            CustomCondition = () => IfWaterBowlIsFull(),
            RequiredAction = PlayerAction.WaterBowlFilled,
            OnEnd = Task16End
        };
        Tasks.Add(task17);
        //-----------TASK17-----------
        MissionTask task24 = new MissionTask
        {
            Group = 6,
            LongDescription = TranslationKeys.MissionTask17Modal,
            ShortDescription = TranslationKeys.MissionTask17,
            CustomCondition = () => Task17Custom(),
            OnEnd = delegate
            {
                Task17End();
                BoostAnimalGeneralStatus();
                _signalBus.Fire(new ToggleAnimalAlwaysHungryThirstyEvent { Enable = false });
            },
            PauseOnStart = true
        };
        Tasks.Add(task24);
        //-----------TASK18-----------
        MissionTask task25 = new MissionTask
        {
            Group = 6,
            ShortDescription = TranslationKeys.MissionDogTask18,
            RequiredAction = PlayerAction.PetAnimal,
            OnEnd = BoostAnimalGeneralStatus
        };
        Tasks.Add(task25);
        //-----------TASK19-----------
        MissionTask task26 = new MissionTask
        {
            Group = 6,
            ShortDescription = TranslationKeys.MissionDogTask19,
            RequiredAction = PlayerAction.Play,
            OnEnd = BoostAnimalGeneralStatus
        };
        Tasks.Add(task26);
        //-----------TASK20-----------
        MissionTask task27 = new MissionTask
        {
            LongDescription = TranslationKeys.MissionDogTask21Modal,
            Group = 7,
            OnStart = Task21Start,
            OnEnd = Task21End,
            ShortDescription = TranslationKeys.MissionTask21,
            ItemID = ItemID.Accessories_Camera,
            RequiredAction = PlayerAction.Buy,
            PauseOnStart = true
        };
        Tasks.Add(task27);
        MissionTask task28 = new MissionTask
        {
            Group = 7,
            ShortDescription = TranslationKeys.MissionTask22,
            RequiredAction = PlayerAction.DroneCame
        };
        Tasks.Add(task28);
        MissionTask task29 = new MissionTask
        {
            Group = 7,
            ShortDescription = TranslationKeys.MissionTask23,
            RequiredAction = PlayerAction.TakeFromPackage,
            ItemID = ItemID.Accessories_Camera,
        };
        Tasks.Add(task29);
        //-----------TASK21/22-----------
        MissionTask task32 = new MissionTask
        {
            Group = 8,
            ShortDescription = TranslationKeys.MissionTask24,
            CustomCondition = () => Task24Custom()
        };
        Tasks.Add(task32);
        MissionTask task33 = new MissionTask
        {
            Group = 8,
            ShortDescription = TranslationKeys.MissionTask25,
            CustomCondition = () => Task25Custom(),
        };
        Tasks.Add(task33);
        //-----------TASK23-----------
        MissionTask task34 = new MissionTask
        {
            Group = 8,
            OnStart = Task26Start,
            ShortDescription = TranslationKeys.MissionDogTask26,
            RequiredAction = PlayerAction.EnteredPutForAdoptScreen
        };
        // The condition is set after construction because the lambda captures task34 itself.
        // Inside its own object initializer the variable is not yet definitely assigned.
        task34.CustomCondition = () => Task26Custom(task34);
        Tasks.Add(task34);
        // Enables the cancel-ad block while the dog is being put up for adoption; EndMisssion
        // disables it again.
        MissionTask task27aaa = new MissionTask
        {
            Group = 8,
            ShortDescription = TranslationKeys.MissionTask27,
            RequiredAction = PlayerAction.PuttingUpForAdoption,
            OnStart = () => _signalBus.Fire(new ToggleBlockCancelAdEvent { Enable = true })
        };
        Tasks.Add(task27aaa);
        //-----------TASK24-----------
        MissionTask task31 = new MissionTask
        {
            Group = 9,
            ShortDescription = TranslationKeys.MissionTask31,
            OnStart = Task31Start,
            RequiredAction = PlayerAction.MatchHumanWithAnimal
        };
        Tasks.Add(task31);
        MissionTask task34_2 = new MissionTask
        {
            Group = 9,
            ShortDescription = TranslationKeys.MissionTask32,
            RequiredAction = PlayerAction.VehicleArrive
        };
        Tasks.Add(task34_2);
        //-----------TASK25-----------
        MissionTask task10_10 = new MissionTask
        {
            Group = 10,
            ShortDescription = TranslationKeys.MissionDogTask33,
            CustomCondition = () => IsAnimalInOurHands()
        };
        Tasks.Add(task10_10);
        MissionTask task35 = new MissionTask
        {
            Group = 10,
            ShortDescription = TranslationKeys.MissionDogTask34,
            RequiredAction = PlayerAction.PutAnimalInTheCarDog
        };
        Tasks.Add(task35);
        MissionTask task36 = new MissionTask
        {
            Group = 10,
            ShortDescription = TranslationKeys.MissionTask35,
            RequiredAction = PlayerAction.VehicleGoneDog
        };
        Tasks.Add(task36);
    }

    /// <summary>
    /// Builds one string from four movement key icons (left, up, right, down at indices 0, 2, 4 and
    /// 6). It stores that string under TranslationKeys.KeyIndex, presumably so the first task's
    /// text can show the keys.
    /// </summary>
    public void UpdateIcons()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(_keyIconHandler.GetInputIcon(InputActionIconIndexType.Moving, 0, 0, "left"));
        stringBuilder.Append(_keyIconHandler.GetInputIcon(InputActionIconIndexType.Moving, 0, 2, "up"));
        stringBuilder.Append(_keyIconHandler.GetInputIcon(InputActionIconIndexType.Moving, 0, 4, "right"));
        stringBuilder.Append(_keyIconHandler.GetInputIcon(InputActionIconIndexType.Moving, 0, 6, "down"));

        var parameter = new Dictionary<string, object>
        {
            { TranslationKeys.KeyIndex, stringBuilder.ToString() }
        };
        // Replaces the first task's whole Parameters dictionary; Tasks must already hold at least
        // one task.
        Tasks[0].Parameters = parameter;
    }
}
