/*
 * Sets up a mission made of two tasks, in groups 0 and 1. Both use the same description, with a
 * progress parameter of "(0/2)" and "(1/2)". Each task, when it starts, adds one generated animal
 * of the game's starting type to the animals available to take in. Each task then waits for the
 * player's put-animal-in-the-car action. No end callback is assigned, and no progress is saved or
 * loaded.
 */
using System;
using Zenject;
using System.Collections.Generic;
using UnityEngine;

public class Mission2Adopt5Animals : IMission
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly GameplaySettings _gameplaySetting;
    [Inject] private readonly AnimalsFiles _animalsFiles;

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
        
        
        // Each dictionary is bound to one task, so the first task shows "(0/2)" and the second
        // shows "(1/2)" under AmountKey.
        Dictionary<string, object> param = new Dictionary<string, object> {{TranslationKeys.AmountKey, "(0/2)"}};
        Dictionary<string, object> param2 = new Dictionary<string, object> {{TranslationKeys.AmountKey, "(1/2)"}};
        
        Tasks.Add(new MissionTask
        {
            Group = 0,
            Parameters = param,
            ShortDescription = TranslationKeys.Mission2Adopt,
            RequiredAction = PlayerAction.PutAnimalInTheCar,
            OnStart = () =>
            {
                AddAnimalToAnimalsToTakeIn();
            }
        });
        
        Tasks.Add(new MissionTask
        {
            Group = 1,
            Parameters = param2,
            ShortDescription = TranslationKeys.Mission2Adopt,
            RequiredAction = PlayerAction.PutAnimalInTheCar,
            OnStart = () =>
            {
                AddAnimalToAnimalsToTakeIn();
            }
        });
    }

    /// <summary>
    /// Builds one animal from the starting type in GameplaySettings and announces it through
    /// AddSpecifiedAnimalToTakeEvent. It runs once per task start, so completing both tasks
    /// produces two animals.
    /// </summary>
    void AddAnimalToAnimalsToTakeIn()
    {
        // The name comes from the cat list only when the starting type is Cat and from the dog
        // list otherwise, while Type stores the starting type's own name. ID is a random index
        // below the size of the Cats or Dogs list matching that choice. With 4 cats, for example,
        // ID is 0 to 3.
        AnimalToTakeInfo newAnimal = new AnimalToTakeInfo
        {
            Name = _gameplaySetting.AnimalOnStart == AnimalType.Cat ? GetPetName.GetRandomAnimalNameByType(AnimalType.Cat) : GetPetName.GetRandomAnimalNameByType(AnimalType.Dog),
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
            HasPoundedItem = false,
            BreakChance = 0,
            HasBrokenLimb = false,
            Timer = float.PositiveInfinity,
            IsDirty = false,
            IsSick = false,
            IsHurt = false,
            IconID = _animalsFiles.GetRandomAnimalIconID(_gameplaySetting.AnimalOnStart),
        };
                
        _signalBus.Fire(new AddSpecifiedAnimalToTakeEvent{AnimalToTakeInfo = newAnimal});
    }

    public void UpdateIcons()
    {
    }
}
