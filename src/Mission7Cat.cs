/*
 * Grants 4400 funds as soon as SetTasks builds the tasks, then asks the player to buy a dog cage
 * and to own a dog. The first task's OnStart locks three of the starter buildings, leaves dog
 * cages open and highlighted, and queues one generated dog as the only animal to take. Its OnEnd
 * removes the highlight and unlocks the buildings. EndMission releases the animal and
 * furnished-building locks, fires PrologueFinishedEvent and unlocks the buildings again.
 */
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using Zenject;

public class Mission7Cat : IMission
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly AnimalsFiles _animalsFiles;
    [Inject] private readonly ShelterDatabase _shelterDatabase;
    [Inject] private readonly MyAnimalsDataBase _myAnimals;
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

        // Fires on every SetTasks call, so the funds are added before either task starts, and
        // rebuilding the tasks adds another 4400.
        _signalBus.Fire(new AddFundsEvent()
        {
            Value = 4400
        });

        Tasks.Add(new MissionTask
        {
            Group = 0,
            ShortDescription = TranslationKeys.CatMission7,
           CustomCondition = () =>
           {
             // Satisfied by any built module of type DogCage, the building that
             // OnStartBuyBuildingMission leaves unlocked and highlights.
             return _shelterDatabase.GetNumberOfModulesOfType(ModuleFunctionType.DogCage) > 0;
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
            ShortDescription = TranslationKeys.CatMission8,
            CustomCondition = () =>
            {
                return IsCatInShelter();
            },
        });
    }

    /// <summary>
    /// Returns true once the owned animal list is not empty and holds at least one Dog. The empty
    /// check returns early, before the count by type is asked for.
    /// </summary>
    bool IsCatInShelter()
    {
        if(_myAnimals.GetAnimals().Count == 0)
        {
           return false;
        }

        return _myAnimals.GetAnimalsOfTypeCount(AnimalType.Dog) > 0;
    }

    void AddCatToAnimalsToTakeIn()
    {
        // Clearing the queue and locking random arrivals of all four types leaves the dog posted
        // below as the only animal to take.
        _signalBus.Fire(new RemoveAllAnimalsToTakeEvent(AnimalType.Dog, AnimalType.Cat, AnimalType.Puppy, AnimalType.Kitten));
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(true, AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten));

        AnimalToTakeInfo catInfo = new AnimalToTakeInfo
        {
            Name = GetPetName.GetRandomAnimalNameByType(AnimalType.Dog),
            Type = AnimalType.Dog.ToString(),
            ID = UnityEngine.Random.Range(0, _animalsFiles.Dogs.Count),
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
            IconID = _animalsFiles.GetRandomAnimalIconID(AnimalType.Dog)
        };

        _signalBus.Fire(new AddSpecifiedAnimalToTakeEvent()
        {
            AnimalToTakeInfo = catInfo
        });
    }

    public void UpdateIcons()
    {
    }

    void EndMission()
    {
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false, AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten));
        _signalBus.Fire(new ToggleLockFurnishedBuildingsEvent()
        {
            Lock = false
        });

        // Zenject's TryFire does not throw when the signal is not declared, unlike Fire, so this
        // step cannot make EndMission fail for that reason.
        _signalBus.TryFire(new PrologueFinishedEvent());

        // UnlockAll also runs from task 0's OnEnd. If both are invoked during the prologue, 4000
        // is added on each call, 8000 in total, on top of the 4400 from SetTasks.
        UnlockAll();
    }


    void OnStartBuyBuildingMission()
    {

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_CatRunLevel1,
            Lock = true
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_CatCagesLevel1,
            Lock = true
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_DogRunLevel1,
            Lock = true
        });

        _signalBus.Fire(new ToggleModulesEvent()
        {
            ID = ItemID.Building_DogCagesLevel1,
            Lock = false
        });

        // Of the four buildings toggled above, only dog cages stay unlocked, and they get the buy
        // button highlight; OnEndBuyBuildingMission turns it off.
        _signalBus.Fire(new ToggleHighlightBuyButtonEvent(ItemID.Building_DogCagesLevel1, true));
    }

    void OnEndBuyBuildingMission()
    {
        _signalBus.Fire(new ToggleHighlightBuyButtonEvent(ItemID.Building_DogCagesLevel1, false));
        UnlockAll();
    }

    /// <summary>
    /// Unlocks ten building types, including the three that OnStartBuyBuildingMission locked, and
    /// during the prologue first adds 4000 funds. Each call repeats both.
    /// </summary>
    void UnlockAll()
    {

        //Turn on basic modules we overwritten
        if(_gameplay.IsPrologue)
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
