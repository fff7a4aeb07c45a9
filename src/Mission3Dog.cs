/*
 * Runs a dog washing tutorial in three task groups. Group 0 enters build mode and builds the
 * washing building, after a dirty dog has been queued and random animals locked. Group 1 brings a
 * non-cat animal into the washing building and into the washing module. Group 2 walks through
 * shampoo, sponge, hose and dryer steps. Each step shows tutorial arrows on its tools while active
 * and hides them when it ends. Setup grants 3500 funds; EndMission unlocks random animals and the
 * dog run module.
 */
using System;
using System.Collections.Generic;
using Zenject;

public class Mission3Dog : IMission
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly PlayerInfo _player;
    [Inject] private readonly AnimalsFiles _animalsFiles;
    [Inject] private readonly ShelterDatabase _shelter;
    
    public Action OnEndMission { get; set; }
    public string MissionPassedText { get; set; }
    public List<MissionTask> Tasks { get; set; }
    public int TaskIndex { get; set; }
    public bool Initialized { get; set; }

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
        
        Initialized = true;
        OnEndMission = EndMission;

        // Fired on every SetTasks call, before any task starts.
        _signalBus.Fire(new AddFundsEvent {Value = 3500});
        
        #region Group(0)
        
        // Task1Start and ForTask1aa run as this task's start and end callbacks. ForTask1aa hides
        // the computer arrow that Task1Start showed.
        Tasks.Add(new MissionTask
        {
            Group = 0,
            ShortDescription = TranslationKeys.MisionTask1aa,
            RequiredAction = PlayerAction.EnterBuildMode,
            OnStart = Task1Start,
            OnEnd = ForTask1aa,
        });
        
        // Carries both the BuildingBuilt action for the washing building and a condition on the
        // shelter's WashingModuleAvailable flag. It unlocks and highlights that building's buy
        // entry while active.
        Tasks.Add(new MissionTask
        {
            Group = 0,
            ShortDescription = TranslationKeys.MisionDogTask1ab,
            RequiredAction = PlayerAction.BuildingBuilt,
            ItemID = ItemID.Building_WashingLevel1,
            OnStart = () =>
            {
                OnStartBuyWashingMission();
            },
            OnEnd = () =>
            {
                OnEndBuyWashingMission();
            },
            CustomCondition = () => _shelter.WashingModuleAvailable
        });
        
        #endregion
        
        
        #region Group(1)
        
        // Task4Custom decides completion; an arrow marks the washing building meanwhile.
        Tasks.Add(new MissionTask
        {
            Group = 1,
            ShortDescription = TranslationKeys.MissionDogTask4,
            OnStart = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Building_WashingLevel1, Show = true});
            },
            OnEnd = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Building_WashingLevel1, Show = false});
            },
            CustomCondition = ()=> Task4Custom()
        });
        
        // Ends through BoostAnimalGeneralStatus, which hides the paddling-pool arrow shown here
        // and the computer arrow.
        Tasks.Add(new MissionTask
        {
            Group = 1,
            
            ShortDescription = TranslationKeys.MissionDogTask5,
            RequiredAction = PlayerAction.AnimalInWashingModule,
            OnStart = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Furniture_WashingPadlingPool, Show = true});
            },
            OnEnd = BoostAnimalGeneralStatus
        });
        
        #endregion
        
        #region Group(2)
        // Shows an arrow on the shampoo only while the shampoo action is pending.
        Tasks.Add(new MissionTask
        {
            Group = 2, 
            OnStart = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Medical_Shampoo, Show = true});
            },
            OnEnd = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Medical_Shampoo, Show = false});
            },
            ShortDescription = TranslationKeys.MissionDogTask5b, 
            RequiredAction = PlayerAction.ShampooAnimal
        });
        
        // The value 4 in SaveSpecificTask equals the position of the shampoo task in Tasks,
        // counting from 0. Adding or removing earlier tasks changes which task that number lines
        // up with.
        Tasks.Add(new MissionTask
        {
            Group = 2, 
            OnStart = () =>
            {
                ToggleSponge(true);
            },
            OnEnd = () =>
            {
                ToggleSponge(false);
            },
            ShortDescription = TranslationKeys.MissionDogTask6,
            RequiredAction = PlayerAction.AnimalSoapyWithASponge,
            SaveSpecificTask = 4
        });

        
        Tasks.Add(new MissionTask
        {
            Group = 2,
            
            ShortDescription = TranslationKeys.MissionDogTask7,
            OnStart = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Higiene_GardenHose, Show = true});
            },
            OnEnd = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Higiene_GardenHose, Show = false});
            },
            RequiredAction = PlayerAction.AnimalWasRinsedWithWater,
            SaveSpecificTask = 4
        });
        
        // Ends by calling BoostAnimalGeneralStatus, then hides the dryer arrow, so the pool and
        // computer arrows are hidden again here too.
        Tasks.Add(new MissionTask
        {
            Group = 2, 
            ShortDescription = TranslationKeys.MissionDogTask8,
            OnStart = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Higiene_Dryer, Show = true});
            },
            RequiredAction = PlayerAction.EndWashingAnimal,
            OnEnd = () =>
            {
                BoostAnimalGeneralStatus();
                _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Higiene_Dryer, Show = false});
            },
            
            SaveSpecificTask = 4
        });
        #endregion
    }

    /// <summary>
    /// Runs when the first task starts. It locks random arrivals, clears queued animals, shows the
    /// computer arrow, unblocks build mode and turns off always-clean animals. It then queues one
    /// dirty dog and signals an entry into build mode from the mission.
    /// </summary>
    void Task1Start()
    {
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(true, new AnimalType[] { AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten }));
        _signalBus.Fire(new RemoveAllAnimalsToTakeEvent(new AnimalType[]{AnimalType.Dog,AnimalType.Cat,AnimalType.Puppy,AnimalType.Kitten}));
        _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Other_Computer, Show = true});
        _signalBus.Fire(new ToggleBlockEnterBuildModeEvent{Lock = false});
        _signalBus.Fire(new ToggleAnimalAlwaysCleanEvent{Enable = false});
        _signalBus.Fire(new RemoveAllAnimalsToTakeEvent(new AnimalType[] { AnimalType.Dog, AnimalType.Cat, AnimalType.Puppy, AnimalType.Kitten }));
        
        // The dog is added only after both removal events, so those removals do not clear it.
        // Cleanliness 0 with IsDirty true gives the washing steps a dirty animal to work on.
        AnimalToTakeInfo newAnimal = new AnimalToTakeInfo
        {
            Name = GetPetName.GetRandomAnimalNameByType(AnimalType.Dog),
            Type = AnimalType.Dog.ToString(),
            ID = UnityEngine.Random.Range(0, _animalsFiles.Dogs.Count),
            Health = 100,
            Cleanliness = 0,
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
            IsDirty = true,
            IsSick = false,
            IsHurt = false,
            IconID = _animalsFiles.GetRandomAnimalIconID(AnimalType.Dog)
        };
                
        _signalBus.Fire(new AddSpecifiedAnimalToTakeEvent{AnimalToTakeInfo = newAnimal});

        // Fired last, after the build-mode block is lifted at 742.
        _signalBus.Fire(new PassActionEvent{Action = PlayerAction.EnterBuildModeFromMission});
    }

    void ForTask1aa()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Computer, Show = false });
    }

    /// <summary>
    /// True only when the player holds an animal that is not a cat, stands in the WashingBuilding
    /// location, and the held interactable's type is Animal. Dogs, puppies and kittens all pass;
    /// holding nothing or a non-animal returns false.
    /// </summary>
    bool Task4Custom()
    {
        if (_player.PlayerHandle.HeldInteractable() == null) return false;
        
        AnimalInteraction anim = _player.PlayerHandle.HeldInteractable() as AnimalInteraction;
        if (anim == null) return false;
                
        if (anim.AnimalInfo.Type == AnimalType.Cat) return false;
                
        if (_player.LocationChecker.CurrentLocation == LocationType.WashingBuilding && _player.PlayerHandle.HeldInteractable().InteractableType == InteractableTypes.Animal) return true;

        return false;

    }
    
    /// <summary>
    /// Only hides the paddling-pool and computer arrows; no animal value is changed here.
    /// </summary>
    void BoostAnimalGeneralStatus()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Furniture_WashingPadlingPool, Show = false});
        _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Other_Computer, Show = false});
    }

    /// <summary>
    /// Reverses the random-animal lock from Task1Start and hides the computer arrow. It also
    /// unlocks the dog run module.
    /// </summary>
    private void EndMission()
    {
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false, new AnimalType[] { AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten }));
        
        _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Computer, Show = false });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_DogRunLevel1, Lock = false });
    }

    public void UpdateIcons()
    {
    }

    /// <summary>
    /// Unlocks the washing module before highlighting its buy button; OnEndBuyWashingMission
    /// removes only the highlight.
    /// </summary>
    void OnStartBuyWashingMission()
    {
        _signalBus.Fire(new ToggleModulesEvent {ID = ItemID.Building_WashingLevel1, Lock = false});
        
        _signalBus.Fire(new ToggleHighlightBuyButtonEvent(ItemID.Building_WashingLevel1, true));
    }
    
    void OnEndBuyWashingMission()
    {
        _signalBus.Fire(new ToggleHighlightBuyButtonEvent(ItemID.Building_WashingLevel1, false));
    }
    
    /// <summary>
    /// Shows or hides the arrows on all three sponge items together, so whichever sponge the player
    /// uses is marked.
    /// </summary>
    void ToggleSponge(bool enable)
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Higiene_Sponge, Show = enable});
        _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Higiene_Sponge2, Show = enable});
        _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Higiene_Sponge3, Show = enable});
    }
}
