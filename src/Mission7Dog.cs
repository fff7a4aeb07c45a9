/*
 * Grants 4400 funds when SetTasks builds the tasks, then asks the player to buy a cat cage and to
 * hold a cat while owning at least one animal. The first task's OnStart locks the dog buildings,
 * opens the cat and care buildings, highlights the cat cage and queues one generated cat as the
 * only animal to take. Its OnEnd removes the highlight and calls UnlockAll. EndMission releases
 * the animal and furnished-building locks, fires PrologueFinishedEvent and runs UnlockAll once
 * more.
 */
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using Zenject;
public class Mission7Dog : IMission
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly AnimalsFiles _animalsFiles;
    [Inject] private readonly ShelterDatabase _shelterDatabase;
    [Inject] private readonly MyAnimalsDataBase _myAnimals;
    [Inject] private readonly PlayerInfo _player;
    [Inject] private readonly GameplaySettings _gameplay;

    #region Properties

    public Action OnEndMission { get; set; }
    public string MissionPassedText { get; set; }
    public List<MissionTask> Tasks { get; set; }
    public int TaskIndex { get; set; }
    public bool Initialized { get; set; }

    #endregion

    #region Methods

    public void LoadValues(MissionSaveValues values)
    {
    }

    public MissionSaveValues SaveValues()
    {
        return null;
    }

    public void SetTasks()
    {
        MissionPassedText = TranslationKeys.AllTasksCompleted;
        Tasks = new List<MissionTask>();
        OnEndMission = EndMission;
        Initialized = true;

        // Fires on each SetTasks call, so the funds are added before either task starts, and again
        // if the tasks are rebuilt.
        _signalBus.Fire(new AddFundsEvent()
        {
            Value = 4400
        });

        Tasks.Add(new MissionTask
        {
            Group = 0,
            ShortDescription = TranslationKeys.DogMission7,
            CustomCondition = () =>
            {
                // Any built module of type CatCage satisfies this, the building that
                // OnStartBuyBuildingMission highlights.
                return _shelterDatabase.GetNumberOfModulesOfType(ModuleFunctionType.CatCage) > 0;
            },
            OnStart = () =>
            {
                OnStartBuyBuildingMission();
                AddCatToAnimalsToTakeIn();
            },
            OnEnd = () => 
            {
                OnEndBuyBuildingMission();
            }

        });

        Tasks.Add(new MissionTask
        {
            Group = 0,
            ShortDescription = TranslationKeys.DogMission8,
            CustomCondition = () =>
            {
                return IsAnimalInOurHands();
            },
        });
    }

    /// <summary>
    /// Returns true only when the owned animal list is not empty and the player holds an
    /// AnimalInteraction whose InteractableType is Animal and whose AnimalInfo.Type is Cat. A held
    /// item that is not an AnimalInteraction fails the as cast and returns false before any animal
    /// field is read.
    /// </summary>
    bool IsAnimalInOurHands()
    {
        // Returning early on null keeps the InteractableType access further down from running on a
        // null reference.
        if(_player.PlayerHandle.HeldInteractable() == null)
        {
            return false;
        }

        AnimalInteraction animal = _player.PlayerHandle.HeldInteractable() as AnimalInteraction;

        if(animal == null)
        {
            return false;
        }

        // An empty owned animal list fails the check even while a cat is held. After that, the
        // type checks decide between a cat and any other held animal.
        if(_myAnimals.GetAnimals().Count > 0 && _player.PlayerHandle.HeldInteractable().InteractableType == InteractableTypes.Animal && animal.AnimalInfo.Type == AnimalType.Cat)
        {
            return true;
        }

        return false;
    }

    public void UpdateIcons()
    {

    }

    void AddCatToAnimalsToTakeIn()
    {
        // Clearing the queue and locking random arrivals of all four types leaves the cat posted
        // below as the only animal to take.
        _signalBus.Fire(new RemoveAllAnimalsToTakeEvent(AnimalType.Dog, AnimalType.Cat, AnimalType.Puppy, AnimalType.Kitten));
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(true, AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten));

        AnimalToTakeInfo catInfo = new AnimalToTakeInfo
        {
            Name = GetPetName.GetRandomAnimalNameByType(AnimalType.Cat),
            Type = AnimalType.Cat.ToString(),
            ID = UnityEngine.Random.Range(0, _animalsFiles.Cats.Count),
            Health = 100,
            Cleanliness = 100,
            GeneralStatus = 50,
            Fun = 10,
            Bladder = 40,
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
            IconID = _animalsFiles.GetRandomAnimalIconID(AnimalType.Cat)
        };

        _signalBus.Fire(new AddSpecifiedAnimalToTakeEvent()
        {
            AnimalToTakeInfo = catInfo
        });
    }

    void EndMission()
    {
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false, AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten));
        _signalBus.Fire(new ToggleLockFurnishedBuildingsEvent()
        {
            Lock = false
        });

        // Zenject's TryFire does not throw when the signal is not declared, unlike Fire, so ending
        // the mission does not fail on this signal.
        _signalBus.TryFire(new PrologueFinishedEvent());

        // UnlockAll runs here and also from task 0's OnEnd. During the prologue each call adds
        // 4000, so both together add 8000 on top of the 4400 from SetTasks.
        UnlockAll();
    }


    /// <summary>
    /// Locks the dog buildings and opens the cat, washing and healing buildings. The buy button
    /// highlight goes on the cat cage.
    /// </summary>
    void OnStartBuyBuildingMission()
    {
        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_DogCagesLevel1,
            Lock = true
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_DogRunLevel1,
            Lock = true
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_CatCagesLevel1,
            Lock = false
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_WashingLevel1,
            Lock = false
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_HealingLevel1,
            Lock = false
        });

        // The highlight is put on the cat cage, and the step completes when a CatCage module
        // exists.
        _signalBus.Fire(new ToggleHighlightBuyButtonEvent(ItemID.Building_CatCagesLevel1, true));

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_CatRunLevel1,
            Lock = false
        });
    }


    /// <summary>
    /// Turns the highlight off before unlocking, which reopens the dog cages and dog runs locked
    /// when the task started.
    /// </summary>
    void OnEndBuyBuildingMission()
    {
        _signalBus.Fire(new ToggleHighlightBuyButtonEvent(ItemID.Building_CatCagesLevel1, false));
        UnlockAll();
    }

    /// <summary>
    /// Unlocks ten building types, among them the dog cages and runs locked by
    /// OnStartBuyBuildingMission, and during the prologue first adds 4000 funds. Every call repeats
    /// both.
    /// </summary>
    void UnlockAll()
    {
        //Turn on basic modules we overwritten
        if (_gameplay.IsPrologue)
        {
            _signalBus.Fire(new AddFundsEvent()
            {
                Value = 4000
            });
        }

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_HealingLevel1,
            Lock = false
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_WashingLevel1,
            Lock = false
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_OfficeLevel1,
            Lock = false
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_CatRunLevel1,
            Lock = false
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_DogRunLevel1,
            Lock = false
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_DogCagesLevel1,
            Lock = false
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_CatCagesLevel1,
            Lock = false
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_Carpot_TrashBin,
            Lock = false
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_Warehouse1,
            Lock = false
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_PhotographerLvl1,
            Lock = false
        });
    }


    #endregion
}
