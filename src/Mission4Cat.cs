/*
 * Runs a two-step mission in which the player puts two generated animals into the car, and each
 * step is tied to the PutAnimalInTheCarCat action. SetTasks resets the mission state, hooks
 * EndMission to OnEndMission and builds both tasks. Each task's OnStart posts one animal through
 * the SignalBus. The first task also empties the queue of animals to take and locks random
 * arrivals, and EndMission releases that lock.
 */
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using Zenject;

public class Mission4Cat : IMission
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

        // The interpolated strings render as "0/2" and "1/2", the progress labels for the first
        // and second task.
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
            RequiredAction = PlayerAction.PutAnimalInTheCarCat,
            OnStart = () =>
            {
                // Emptying the queue and then locking random arrivals of all four types leaves the
                // animal added next as the only one to take.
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
            RequiredAction = PlayerAction.PutAnimalInTheCarCat,
            OnStart = () =>
            {
                // Adds the second animal only, so it relies on task 0's OnStart having already
                // emptied the queue and set the lock.
                AddCatToAnimalsToTakeIn(true);
            }
        });
    }

    /// <summary>
    /// The name always comes from the cat name pool, while Type, IconID and the ID range follow
    /// GameplaySettings.AnimalOnStart. withTick becomes HasPoundedItem, and both callers pass true.
    /// </summary>
    void AddCatToAnimalsToTakeIn(bool withTick = false)
    {
        AnimalToTakeInfo animalToTakeInfo = new AnimalToTakeInfo
        {
            Name = GetPetName.GetRandomAnimalNameByType(AnimalType.Cat),
            Type = _gameplaySetting.AnimalOnStart.ToString(),
            ID = UnityEngine.Random.Range(0, _gameplaySetting.AnimalOnStart == AnimalType.Cat ? _animalsFiles.Cats.Count : _animalsFiles.Dogs.Count),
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
            HasPoundedItem = withTick,
            BreakChance = 0,
            HasBrokenLimb = false,
            Timer = float.PositiveInfinity,
            IsDirty = false,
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
        // Releases the lock set in task 0's OnStart so random animals of all four types can be
        // offered again.
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false, AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten));
    }

    #endregion
}
