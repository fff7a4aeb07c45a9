/*
 * Sets up a mission whose tasks complete once the shelter has eight building types, each checked
 * at the level held in `level`. SetTasks fills `Tasks` with nine tasks. All nine share the
 * condition CheckForBuildings. Evaluating any one of them re-checks all eight buildings and
 * updates the Done flags of tasks 1 to 8. A task can be marked done and later undone if the
 * shelter stops reporting its building. When the mission ends, EndMission sends a completion
 * notification. No progress of its own is saved or loaded.
 */
using System;
using System.Collections.Generic;
using Zenject;

public class Mission16BuildAll : IMission
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly ShelterDatabase _shelter;
    
    /// <summary>
    /// Passed as the second argument to every DoesHaveBuilding call in CheckForBuildings, so
    /// changing it changes the requirement for all eight buildings at once.
    /// </summary>
    int level = 3;
    
public Action OnEndMission { get; set; }
    public string MissionPassedText { get; set; }
    public List<MissionTask> Tasks { get; set; }
    public int TaskIndex { get; set; }
    public bool Initialized { get; set; }

    /// <summary>
    /// Empty because the Done flags are rebuilt from the shelter's current buildings on every
    /// check, not restored from saved values.
    /// </summary>
    public void LoadValues(MissionSaveValues values)
    {
    }

    public MissionSaveValues SaveValues()
    {
        return null;
    }

    /// <summary>
    /// Must run before any condition is evaluated, because CheckForBuildings indexes Tasks[1] to
    /// Tasks[8] directly and needs all nine entries to exist.
    /// </summary>
    public void SetTasks()
    {
        // Passes false with all four animal types before any task exists, so this event is fired
        // once per SetTasks call.
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false,
            new AnimalType[] { AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten }));
        
        MissionPassedText = TranslationKeys.AllTasksCompleted;
        Tasks = new List<MissionTask>();
        
        // Wired here rather than in a task, so the completion notification in EndMission depends
        // on the caller invoking OnEndMission.
        OnEndMission = EndMission;
        Initialized = true;
        
        
        Dictionary<string, object> param = new Dictionary<string, object> {{TranslationKeys.AmountKey, "3"}};
        
        // Task 0 is the header entry; CheckForBuildings never reads or writes its Done flag. It
        // still uses the shared condition, so it becomes satisfied when all eight buildings are
        // present.
        Tasks.Add(new MissionTask
        {
            CustomCondition = ()=> CheckForBuildings(), 
            Group = 0,
            ShortDescription = TranslationKeys.Mission12BuildAll3
        });
        
        // Tasks 1 to 8 must stay in this order, because CheckForBuildings maps each index to one
        // building type: 1 dog enclosure, 2 cat enclosure, 3 dog cage building, 4 cat cage
        // building, 5 office, 6 vet, 7 washing, 8 warehouse.
        Tasks.Add(new MissionTask
        {
            CustomCondition = ()=> CheckForBuildings(), 
            Group = 0,
            ShortDescription = TranslationKeys.DogYard
        });
        
        Tasks.Add(new MissionTask
        {
            CustomCondition = ()=> CheckForBuildings(), 
            Group = 0,
            ShortDescription = TranslationKeys.CatYard
        });
        
        Tasks.Add(new MissionTask
        {
            CustomCondition = ()=> CheckForBuildings(), 
            Group = 0,
            ShortDescription = TranslationKeys.DogBuilding
        });
        
        Tasks.Add(new MissionTask
        {
            CustomCondition = ()=> CheckForBuildings(), 
            Group = 0,
            ShortDescription = TranslationKeys.CatBuilding
        });
        
        Tasks.Add(new MissionTask
        {
            CustomCondition = ()=> CheckForBuildings(), 
            Group = 0,
            ShortDescription = TranslationKeys.Office
        });
        
        Tasks.Add(new MissionTask
        {
            CustomCondition = ()=> CheckForBuildings(), 
            Group = 0,
            ShortDescription = TranslationKeys.Vet
        });
        
        Tasks.Add(new MissionTask
        {
            CustomCondition = ()=> CheckForBuildings(), 
            Group = 0,
            ShortDescription = TranslationKeys.Washing
        });
        
        Tasks.Add(new MissionTask
        {
            CustomCondition = ()=> CheckForBuildings(), 
            Group = 0,
            ShortDescription = TranslationKeys.Warehouse
        });
    }
    
    /// <summary>
    /// Runs in two passes over tasks 1 to 8. The first marks a task done when its building is
    /// present, and the second clears it when the building is missing. Each flip fires its own
    /// RefreshMissionTasksEvent. For example, if the vet and the warehouse both appear before one
    /// check, Tasks[6] and Tasks[8] become done and two refresh events fire.
    /// </summary>
    bool CheckForBuildings()
    {
        if (!Tasks[1].Done && _shelter.DoesHaveBuilding(BuildingType.DogEnclosure, level))
        {
            Tasks[1].Done = true;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }
        if (!Tasks[2].Done && _shelter.DoesHaveBuilding(BuildingType.CatEnclosure, level))
        {
            Tasks[2].Done = true;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }
        if (!Tasks[3].Done && _shelter.DoesHaveBuilding(BuildingType.DogCageBuilding, level))
        {
            Tasks[3].Done = true;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }
        if (!Tasks[4].Done && _shelter.DoesHaveBuilding(BuildingType.CatCageBuilding, level))
        {
            Tasks[4].Done = true;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }
        if (!Tasks[5].Done && _shelter.DoesHaveBuilding(BuildingType.Office, level))
        {
            Tasks[5].Done = true;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }
        if (!Tasks[6].Done && _shelter.DoesHaveBuilding(BuildingType.Vet, level))
        {
            Tasks[6].Done = true;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }
        if (!Tasks[7].Done && _shelter.DoesHaveBuilding(BuildingType.Washing, level))
        {
            Tasks[7].Done = true;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }
        if (!Tasks[8].Done && _shelter.DoesHaveBuilding(BuildingType.Warehouse, level))
        {
            Tasks[8].Done = true;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }
        
        // The second pass queries DoesHaveBuilding again instead of reusing the first result, so a
        // task set done above is re-tested here within the same call.
        if (Tasks[1].Done && !_shelter.DoesHaveBuilding(BuildingType.DogEnclosure, level))
        {
            Tasks[1].Done = false;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }
        if (Tasks[2].Done && !_shelter.DoesHaveBuilding(BuildingType.CatEnclosure, level))
        {
            Tasks[2].Done = false;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }
        if (Tasks[3].Done && !_shelter.DoesHaveBuilding(BuildingType.DogCageBuilding, level))
        {
            Tasks[3].Done = false;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }
        if (Tasks[4].Done && !_shelter.DoesHaveBuilding(BuildingType.CatCageBuilding, level))
        {
            Tasks[4].Done = false;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }
        if (Tasks[5].Done && !_shelter.DoesHaveBuilding(BuildingType.Office, level))
        {
            Tasks[5].Done = false;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }
        if (Tasks[6].Done && !_shelter.DoesHaveBuilding(BuildingType.Vet, level))
        {
            Tasks[6].Done = false;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }
        if (Tasks[7].Done && !_shelter.DoesHaveBuilding(BuildingType.Washing, level))
        {
            Tasks[7].Done = false;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }
        if (Tasks[8].Done && !_shelter.DoesHaveBuilding(BuildingType.Warehouse, level))
        {
            Tasks[8].Done = false;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }

        // Returns true only when all eight building tasks are done; with seven of eight present it
        // returns false.
        if (!Tasks[1].Done || !Tasks[2].Done || !Tasks[3].Done || !Tasks[4].Done || !Tasks[5].Done || 
            !Tasks[6].Done || !Tasks[7].Done || !Tasks[8].Done) return false;
        
        return true;
    }

    public void UpdateIcons()
    {
    }
    
    /// <summary>
    /// Sends the shared completion key with an empty parameter array, so the notification text has
    /// no placeholders to fill.
    /// </summary>
    private void EndMission()
    {
        _signalBus.Fire(new MissionNotificationEvent(TranslationKeys.AllTasksCompleted, Array.Empty<TranslationParameter>()));
    }
}
