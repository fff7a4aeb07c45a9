/*
 * Runs a scripted medical mission. The player takes a prepared hurt animal from the computer,
 * builds the first healing building, gets a bandage, carries the animal into surgery, sets it on
 * the vet table and uses the bandage. SetTasks builds the task list and subscribes
 * CheckCorrectAnimal to PassActionEvent. That handler sets the shared _correctAnimalOnTable flag,
 * which the conditions of the third and fourth numbered tasks read. The subscription is removed in
 * the fourth numbered task's OnEnd, and EndMisssion releases the random-animal lock that SetTasks
 * applies.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using UnityEngine;
using Zenject;

public class Mission10Bandage : IMission {

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly GameplaySettings _gameplaySetting;
    [Inject] private readonly AnimalsFiles _animalsFiles;
    [Inject] private readonly PlayerInfo _player;
    [Inject] private readonly MyAnimalsDataBase _myAnimals;
    [Inject] private readonly ShelterDatabase _shelterDatabase;
    [Inject] private readonly Equipment _equipment;
    [Inject] private readonly ItemsOnSceneDataBase _itemsOnScene;

    /// <summary>
    /// Goes only from false to true, inside CheckCorrectAnimal. Nothing here sets it back, so once
    /// true it keeps the third and fourth numbered tasks satisfied.
    /// </summary>
    private bool _correctAnimalOnTable;

    #region Properties

    public System.Action OnEndMission { get; set; }
    public string MissionPassedText { get; set; }
    public List<MissionTask> Tasks { get; set; }
    public int TaskIndex { get; set; }
    public bool Initialized { get; set; }

    public void LoadValues(MissionSaveValues values)
    {
    }

    public MissionSaveValues SaveValues()
    {
        // Null means this mission stores no state, so the flag and task progress are not written
        // out by this class.
        return null;
    }

    #endregion

    #region Mission Setup

    public void SetTasks()
    {
        MissionPassedText = TranslationKeys.AllTasksCompleted;
        Tasks = new List<MissionTask>();
        OnEndMission = EndMisssion;
        Initialized = true;

        // Subscribed before any task exists, so a surgery-table event is caught whenever it
        // arrives. The 3000 funds are granted on each call, and 3500 more when the
        // healing-building task starts.
        _signalBus.Subscribe<PassActionEvent>(CheckCorrectAnimal);

        _signalBus.Fire(new AddFundsEvent { Value = 3000 });

        // Locks random offers of these four animal types. EndMisssion fires the same event with
        // false and the same types to release them.
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(true, new []{AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten}));

        //Task 1
        Tasks.Add(new MissionTask
        {
            Group = -1,
            ShortDescription = TranslationKeys.Mission10Task1,
            RequiredAction = PlayerAction.TakeAnAnimal,
            OnStart = () =>
            {
                // Clears existing offers of these types, so the animal added at the end of this
                // OnStart is the one waiting on the computer.
                _signalBus.Fire(new RemoveAllAnimalsToTakeEvent(new []{AnimalType.Dog, AnimalType.Cat, AnimalType.Puppy, AnimalType.Kitten}));
                _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Computer, Show = true });
                _signalBus.Fire(new ToggleBlockAnimalDiseaseEvent
                {
                    Block = false
                });
                
                // A Cat AnimalOnStart picks a cat name and an ID from Cats; any other value uses
                // the dog names and Dogs. Integer Random.Range excludes the upper bound, so with 4
                // cats the ID is 0 to 3. HasBrokenLimb must stay true because the surgery checks
                // below require a broken limb.
                AnimalToTakeInfo animalToTakeInfo = new AnimalToTakeInfo
                {
                    Name = _gameplaySetting.AnimalOnStart == AnimalType.Cat ? GetPetName.GetRandomAnimalNameByType(AnimalType.Cat) : GetPetName.GetRandomAnimalNameByType(AnimalType.Dog),
                    Type = _gameplaySetting.AnimalOnStart.ToString(),
                    ID = Random.Range(0, _gameplaySetting.AnimalOnStart == AnimalType.Cat ? _animalsFiles.Cats.Count : _animalsFiles.Dogs.Count),
                    Health = 100,
                    Cleanliness = 100,
                    GeneralStatus = 50,
                    Fun = 50,
                    Bladder = 40,
                    Hunger = 50,
                    Thirst = 50,
                    WoundChance = 0,
                    IsWounded = false,
                    PoundChance = 0,
                    HasPoundedItem = false, //Animal should ALSO have broken limb because it's medbay mission!
                    BreakChance = 1,
                    HasBrokenLimb = true,
                    Timer = float.PositiveInfinity,
                    IsDirty = false,
                    IsSick = false,
                    IsHurt = true,
                    IconID = _animalsFiles.GetRandomAnimalIconID(_gameplaySetting.AnimalOnStart),
                    DiseaseID = 11
                };

                _signalBus.Fire(new AddSpecifiedAnimalToTakeEvent { AnimalToTakeInfo = animalToTakeInfo });
            },
            OnEnd = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Computer, Show = false });
            }
        });
        
        // Unlocks the first healing building module and adds 3500 funds on start, sets
        // PauseOnStart, and completes on a BuildingBuilt action for that item once
        // SurgeryAvailable is true.
        Tasks.Add(new MissionTask
        {
            OnStart = () =>
            {
                _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_HealingLevel1, Lock = false });
                _signalBus.Fire(new AddFundsEvent { Value = 3500 });

            },
            Group = 0,
            ShortDescription = TranslationKeys.CatMission3Task3,
            LongDescription = TranslationKeys.Mission10Modal,
            PauseOnStart = true,
            RequiredAction = PlayerAction.BuildingBuilt,
            CustomCondition = () => { return _shelterDatabase.SurgeryAvailable;},
            ItemID = ItemID.Building_HealingLevel1
        });

        //Task 2
        Tasks.Add(new MissionTask
        {
            Group = 1,
            ShortDescription = TranslationKeys.Mission10Task2,
            RequiredAction = PlayerAction.Buy,
            CustomCondition = IfBandageIsOnSceneOrEq,
            ItemID = ItemID.Medical_Bandage
        });

        //Task 3
        Tasks.Add(new MissionTask
        {
            Group = 1,
            ShortDescription = TranslationKeys.Mission10Task3,
            OnStart = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent
                {
                    itemID = ItemID.Building_HealingLevel1,
                    Show = true
                });
            },
            OnEnd = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent
                {
                    itemID = ItemID.Building_HealingLevel1,
                    Show = false
                });
            },
            CustomCondition = () =>
            {
                // The flag is checked first, so an animal already placed on the table completes
                // this task even if the player no longer holds it.
                if (_correctAnimalOnTable)
                {
                    return true;
                }

                // Otherwise the player must be in the Surgery location holding an animal with a
                // broken limb; for example, carrying a healthy dog into surgery keeps this false.
                if (_player.LocationChecker.CurrentLocation != LocationType.Surgery)
                {
                    return false;
                }
                
                if (_player.PlayerHandle.HeldInteractable() == null)
                {
                    return false;
                }

                // The as cast yields null for any held interactable that is not an
                // AnimalInteraction, such as a carried item, and the next check turns that into
                // false.
                AnimalInteraction animal = _player.PlayerHandle.HeldInteractable() as AnimalInteraction;

                if (animal == null)
                {
                    return false;
                }

                if (animal.AnimalInfo.Wounds.HasBrokenLimb())
                {
                    return true;
                }

                return false;
            }
        });
        
        //Task 4
        Tasks.Add(new MissionTask
        {
            Group = 1,
            ShortDescription = TranslationKeys.Mission10Task4,
            CustomCondition = () => { return _correctAnimalOnTable; },
            OnStart = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent
                {
                    itemID = ItemID.Furniture_Healing_VetTable,
                    Show = true
                });
            },
            OnEnd = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent
                {
                    itemID = ItemID.Furniture_Healing_VetTable,
                    Show = false
                });
                // The table step is over once this task ends, so CheckCorrectAnimal stops
                // receiving events from here on.
                _signalBus.Unsubscribe<PassActionEvent>(CheckCorrectAnimal);
            }
        });
        
        // Has no CustomCondition and completes on the BandageUsed action alone.
        Tasks.Add(new MissionTask
        {
            Group = 1,
            ShortDescription = TranslationKeys.Mission10Task5,
            RequiredAction = PlayerAction.BandageUsed
        });
    }

    public void UpdateIcons()
    {
    }

    #endregion

    /// <summary>
    /// Each check returns early and leaves the flag untouched. Only an AnimalOnSurgeryTable action
    /// from a caller tagged "Animal", with an AnimalInfo whose wounds include a broken limb, sets
    /// it. Any such animal counts, not just the one offered by the first task.
    /// </summary>
    private void CheckCorrectAnimal(PassActionEvent myEvent)
    {
        if (myEvent.Action != PlayerAction.AnimalOnSurgeryTable)
        {
            return;
        }

        if (!myEvent.Caller.CompareTag("Animal"))
        {
            return;
        }

        AnimalInfo animal = myEvent.Caller.GetComponent<AnimalInfo>();
        
        if (animal == null)
        {
            return;
        }

        if (!animal.Wounds.HasBrokenLimb())
        {
            return;
        }
        
        _correctAnimalOnTable = true;
    }

    /// <summary>
    /// Hides the computer arrow and releases the four animal types locked in SetTasks.
    /// </summary>
    private void EndMisssion()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent
        {
            itemID = ItemID.Other_Computer,
            Show = false
        });
        
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false, new []{AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten}));
    }

    /// <summary>
    /// True only when something is held, the player owns at least one animal, and the held
    /// interactable's type is Animal. The null check comes first because the later test reads
    /// InteractableType.
    /// </summary>
    private bool IsAnimalInOurHands()
    {
        if (_player.PlayerHandle.HeldInteractable() == null)
        {
            return false;
        }

        if (_myAnimals.GetAnimals().Count > 0
        && _player.PlayerHandle.HeldInteractable().InteractableType == InteractableTypes.Animal)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Condition of the bandage task. It is true when the equipment holds a bandage or at least one
    /// bandage exists in the scene, so a bandage bought or dropped earlier already satisfies it.
    /// </summary>
    private bool IfBandageIsOnSceneOrEq()
    {
        if (_equipment.IsContainItem(ItemID.Medical_Bandage))
        {
            return true;
        }

        if (_itemsOnScene.GetAllItemsByID(ItemID.Medical_Bandage).Count > 0)
        {
            return true;
        }

        return false;
    }
}
