/*
 * Runs a two-step mission in which the player puts two generated animals into the car, and each
 * step is tied to the PutAnimalInTheCarDog action. SetTasks resets the mission state, hooks
 * EndMission to OnEndMission and builds both tasks. Each task's OnStart posts one dirty animal
 * through the SignalBus. The first task also empties the queue of animals to take and locks random
 * arrivals until EndMission unlocks them.
 */
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Zenject;
public class Mission4Dog : IMission
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly GameplaySettings _gameplaySetting;
    [Inject] private readonly AnimalsFiles _animalsFiles;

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

        // Progress labels that render as "0/2" for the first task and "1/2" for the second.
        Dictionary<string, object> param1 = new()
        {
            { TranslationKeys.AmountKey, $"0/{2}" },
        };

        Dictionary<string, object> param2 = new()
        {
            { TranslationKeys.AmountKey, $"{1}/{2}" },
        };


        Tasks.Add(new MissionTask
        {
            Group = 0,
            Parameters = param1,
            ShortDescription = TranslationKeys.Mission2Adopt,
            RequiredAction = PlayerAction.PutAnimalInTheCarDog,
            OnStart = () =>
            {
                // Emptying the queue before locking random arrivals makes the posted animal the
                // only one available. Task 1's OnStart does neither and depends on this having run
                // first.
                _signalBus.Fire(new RemoveAllAnimalsToTakeEvent(AnimalType.Dog, AnimalType.Cat, AnimalType.Puppy, AnimalType.Kitten));
                _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(true, AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten));
                AddCatToAnimalsToTakeIn(true);
            }
        });

        Tasks.Add(new MissionTask
        {
            Group = 1,
            Parameters = param2,
            ShortDescription = TranslationKeys.Mission2Adopt,
            RequiredAction = PlayerAction.PutAnimalInTheCarDog,
            OnStart = () =>
            {
                AddCatToAnimalsToTakeIn(true);
            }
        });


    }

    /// <summary>
    /// Posts an animal whose name comes from the dog name pool, while Type, IconID and the ID range
    /// follow GameplaySettings.AnimalOnStart. Cleanliness starts at 0 and dirty sets IsDirty; both
    /// callers pass true, so each animal arrives dirty.
    /// </summary>
    void AddCatToAnimalsToTakeIn(bool dirty = false)
    {
        AnimalToTakeInfo animalToTakeInfo = new AnimalToTakeInfo
        {
            Name = GetPetName.GetRandomAnimalNameByType(AnimalType.Dog),
            Type = _gameplaySetting.AnimalOnStart.ToString(),
            ID = UnityEngine.Random.Range(0, _gameplaySetting.AnimalOnStart == AnimalType.Cat ? _animalsFiles.Cats.Count : _animalsFiles.Dogs.Count),
            Health = 100,
            Cleanliness = 0,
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
            IsDirty = dirty,
            IsSick = false,
            IsHurt = false,
            IconID = _animalsFiles.GetRandomAnimalIconID(_gameplaySetting.AnimalOnStart)
        };

        _signalBus.Fire(new AddSpecifiedAnimalToTakeEvent()
        {
            AnimalToTakeInfo = animalToTakeInfo
        });
    }

    public void UpdateIcons()
    {
    }

    void EndMission()
    {
        // Matches the lock set in task 0's OnStart, reopening random animals of all four types.
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false, AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten));
    }

    #endregion
}
