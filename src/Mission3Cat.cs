/*
 * Runs a staged tutorial mission in six task groups. Group 0 opens the computer and build mode;
 * group 1 builds the healing building; group 2 spawns a cat and waits for the player to hold it.
 * Group 3 takes the animal into surgery and onto the table; groups 4 and 5 have the player use the
 * tweezer and put it down. Setup also grants 3500 funds and subscribes to PassActionEvent, and the
 * surgery-table task unsubscribes when it ends. EndMission unlocks random animals and the cat run
 * module.
 */
using System;
using System.Collections.Generic;
using Zenject;
using Object = UnityEngine.Object;

public class Mission3Cat : IMission
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly AnimalsFiles _animalsFiles;
    [Inject] private readonly PlayerInfo _player;
    
    /// <summary>
    /// Set by CheckCorrectCat and read by the surgery-table task. It is never reset to false, so
    /// once set the condition stays satisfied.
    /// </summary>
    private bool _correctCatOnTable;
    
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
        // The subscription stays active until the surgery-table task's OnEnd unsubscribes, so
        // CheckCorrectCat sees every PassActionEvent fired during groups 0 to 3.
        _signalBus.Subscribe<PassActionEvent>(CheckCorrectCat);
        
        MissionPassedText = TranslationKeys.AllTasksCompleted;
        Tasks = new List<MissionTask>();
        
        Initialized = true;
        OnEndMission = EndMission;

        // Fired on every SetTasks call, before any task starts.
        _signalBus.Fire(new AddFundsEvent {Value = 3500});
        
        #region Group(0)

        // Clears animals of all four types from the to-take list and locks random arrivals. As a
        // result, the only animal offered later is the cat spawned in group 2.
        Tasks.Add(new MissionTask
        {
            Group = 0,
            ShortDescription = TranslationKeys.CatMission3Task1,
            OnStart = () =>
            {
                _signalBus.Fire(new RemoveAllAnimalsToTakeEvent(new AnimalType[]{AnimalType.Dog,AnimalType.Cat,AnimalType.Puppy,AnimalType.Kitten}));
                _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(true, new AnimalType[] { AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten }));
                _signalBus.Fire(new ToggleBlockEnterBuildModeEvent{Lock = false});
            },
            RequiredAction = PlayerAction.EnterComputer,
        });
        
        Tasks.Add(new MissionTask
        {
            Group = 0,
            ShortDescription = TranslationKeys.CatMission3Task2,
            RequiredAction = PlayerAction.EnterBuildMode,
        });
        #endregion
        
        #region Group(1)
        
        // Unlocks and highlights the healing building's buy entry for as long as this task is
        // active. It completes when a BuildingBuilt action carries the Building_HealingLevel1
        // item.
        Tasks.Add(new MissionTask
        {
            Group = 1,
            ShortDescription = TranslationKeys.CatMission3Task3,
            RequiredAction = PlayerAction.BuildingBuilt,
            ItemID = ItemID.Building_HealingLevel1,
            OnStart = () =>
            {
                OnStartBuyClinicMission();
            },
            OnEnd = () =>
            {
                OnEndBuyClicMission();
            }
        });
        
        #endregion
        
        #region Group(2)
        
        // Spawns one cat with full stats and HasPoundedItem set to true. The condition below then
        // expects that cat's wounds to report IsPounded.
        Tasks.Add(new MissionTask
        {
            Group = 2,
            ShortDescription = TranslationKeys.CatMission3Task4,
            OnStart = () =>
            {
                AnimalToTakeInfo newAnimal = new AnimalToTakeInfo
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
                    HasPoundedItem = true,
                    BreakChance = 0,
                    HasBrokenLimb = false,
                    Timer = float.PositiveInfinity,
                    IsDirty = false,
                    IsSick = false,
                    IsHurt = false,
                    IconID = _animalsFiles.GetRandomAnimalIconID(AnimalType.Cat)
                };
                
                _signalBus.Fire(new AddSpecifiedAnimalToTakeEvent{AnimalToTakeInfo = newAnimal});
            },
            CustomCondition = () =>
            {
                // Holds only while the player carries an animal of type Cat whose wounds report
                // IsPounded. Holding nothing, a non-animal, or any other type returns false.
                if (_player.PlayerHandle.HeldInteractable() == null) return false;
                
                AnimalInteraction anim = _player.PlayerHandle.HeldInteractable() as AnimalInteraction;
                
                if (anim == null) return false;
                
                if (anim.AnimalInfo.Type != AnimalType.Cat) return false;
                
                if (anim.AnimalInfo.Wounds.IsPounded()) return true;
                
                return false;
            }
        });
        #endregion

        #region Group(3)
        
        // Shows an arrow at the healing building for as long as this task is active.
        Tasks.Add(new MissionTask
        {
            Group = 3,
            
            ShortDescription = TranslationKeys.CatMission3Task5,
            OnStart = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Building_HealingLevel1, Show = true});
            },
            OnEnd = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Building_HealingLevel1, Show = false});
            },
            CustomCondition = () =>
            {
                // The player must be in the Surgery location before the held animal is checked.
                if (_player.LocationChecker.CurrentLocation != LocationType.Surgery) return false;
                if (_player.PlayerHandle.HeldInteractable() == null) return false;
                
                AnimalInteraction anim = _player.PlayerHandle.HeldInteractable() as AnimalInteraction;
                
                if (anim == null) return false;
                // Rejects only dogs, so a held pounded Kitten or Puppy also satisfies this check,
                // unlike the Cat-only test in group 2.
                if (anim.AnimalInfo.Type == AnimalType.Dog) return false;
                
                if (anim.AnimalInfo.Wounds.IsPounded()) return true;
                
                return false;
            }
        });
        
        // Completes from the flag set by CheckCorrectCat, not from a required action.
        Tasks.Add(new MissionTask
        {
            Group = 3,
            ShortDescription = TranslationKeys.CatMission3Task6,
            CustomCondition = () =>
            {
                return _correctCatOnTable;
            },
            OnStart = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Furniture_Healing_VetTable, Show = true});
            },
            OnEnd = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Furniture_Healing_VetTable, Show = false});
                // Unsubscribes here, when the flag is no longer needed, so later surgery-table
                // actions do not call CheckCorrectCat.
                _signalBus.Unsubscribe<PassActionEvent>(CheckCorrectCat);
            }
        });
        #endregion
        
        #region Group(4)

        // Requires picking up the item Medical_Tweezer, and shows an arrow on it only while this
        // task is active.
        Tasks.Add(new MissionTask
        {
            Group = 4,
            
            ShortDescription = TranslationKeys.CatMission3Task7,
            ItemID = ItemID.Medical_Tweezer,
            OnStart = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Medical_Tweezer, Show = true});
            },
            OnEnd = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent{itemID = ItemID.Medical_Tweezer, Show = false});
            },
            RequiredAction = PlayerAction.PickUp
        });
        
        Tasks.Add(new MissionTask
        {
            Group = 4,
            ShortDescription = TranslationKeys.CatMission3Task8,
            RequiredAction = PlayerAction.PulledTick
        });
        #endregion

        #region Group(5)

        // Completes when the tweezer itself is put down; putting down another item does not match
        // this task's ItemID.
        Tasks.Add(new MissionTask { Group = 5,
            ShortDescription = TranslationKeys.CatMission3Task9,
            RequiredAction = PlayerAction.PutDownItem,
            ItemID = ItemID.Medical_Tweezer
        });
        #endregion
    }

    public void UpdateIcons()
    {
    }

    /// <summary>
    /// Sets the flag only for an AnimalOnSurgeryTable action. The caller must be tagged "Animal",
    /// carry an AnimalInfo component, and have pounded wounds. The animal's type is not checked, so
    /// any pounded animal qualifies.
    /// </summary>
    private void CheckCorrectCat(PassActionEvent myEvent)
    {
        if (myEvent.Action != PlayerAction.AnimalOnSurgeryTable) return;
        
        if (!myEvent.Caller.CompareTag("Animal")) return;
        
        AnimalInfo cat = myEvent.Caller.GetComponent<AnimalInfo>();
        
        if (cat == null) return;
        
        if (!cat.Wounds.IsPounded()) return;
        
        _correctCatOnTable = true;
    }
    
    /// <summary>
    /// Reverses the random-animal lock applied by the first task and hides the computer arrow. It
    /// also unlocks the cat run module.
    /// </summary>
    private void EndMission()
    {
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false, new AnimalType[] { AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten }));
        
        _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Computer, Show = false });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_CatRunLevel1, Lock = false });
    }
    
    /// <summary>
    /// Unlocks the healing module alongside highlighting its buy button; OnEndBuyClicMission
    /// removes only the highlight, so the module stays unlocked.
    /// </summary>
    void OnStartBuyClinicMission()
    {
        _signalBus.Fire(new ToggleHighlightBuyButtonEvent(ItemID.Building_HealingLevel1, true));

        _signalBus.Fire(new ToggleModulesEvent {ID = ItemID.Building_HealingLevel1, Lock = false});
        
    }
    
    void OnEndBuyClicMission()
    {
        _signalBus.Fire(new ToggleHighlightBuyButtonEvent(ItemID.Building_HealingLevel1, false));
    }
}
