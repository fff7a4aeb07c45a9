/*
 * Defines a mission to own nine building types at the level in the level field, here 2. SetTasks
 * adds a heading task and one task per building, and each of their conditions calls
 * CheckForBuildings. That method updates the Done flags of Tasks[1] to Tasks[9] by index from
 * ShelterDatabase, and fires RefreshMissionTasksEvent whenever one flips. It returns true only
 * when all nine are done, so reordering the Add calls breaks the index-to-building mapping.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using UnityEngine;
using Zenject;

public class Mission14BuildAll : IMission
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly ShelterDatabase _shelter;

    /// <summary>
    /// Building level passed to every DoesHaveBuilding call. Mission12BuildAll runs the same checks
    /// with 1.
    /// </summary>
    int level = 2;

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
        return null;
    }
    #endregion

    public void SetTasks()
    {
        // The false flag releases random animal offers of the four types.
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false, new []{AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten}));

        MissionPassedText = TranslationKeys.AllTasksCompleted;
        Tasks = new List<MissionTask>();
        
        OnEndMission = EndMission;
        Initialized = true;
        
        // Only the heading task receives Parameters. Its AmountKey value is the string "2", used
        // as it stands.
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add(TranslationKeys.AmountKey, "2");

        //Task 1
        Tasks.Add(new MissionTask
        {
            CustomCondition = () =>
            {
                // The heading task has no building of its own; its condition passes only once all
                // nine buildings exist at level 2.
                return CheckForBuildings();
            },
            Group = 0,
            Parameters = parameters,
            ShortDescription = TranslationKeys.Mission12BuildAll2,
        });

        //Task 2
        Tasks.Add(new MissionTask
        {
            CustomCondition = () =>
            {
                // The Done flag of this task is set inside CheckForBuildings. The lambda returns
                // the all-nine result, not just the dog yard's.
                return CheckForBuildings();
            },
            Group = 0,
            ShortDescription = TranslationKeys.DogYard,
        });
        
        //Task 3
        Tasks.Add(new MissionTask
        {
            CustomCondition = () =>
            {
                return CheckForBuildings();
            },
            Group = 0,
            ShortDescription = TranslationKeys.CatYard,
        });
        
        //Task 4
        Tasks.Add(new MissionTask
        {
            CustomCondition = () =>
            {
                return CheckForBuildings();
            },
            Group = 0,
            ShortDescription = TranslationKeys.DogBuilding,
        });

        //Task 5
        Tasks.Add(new MissionTask
        {
            CustomCondition = () =>
            {
                return CheckForBuildings();
            },
            Group = 0,
            ShortDescription = TranslationKeys.CatBuilding,
        });

        //Task 6
        Tasks.Add(new MissionTask
        {
            CustomCondition = () =>
            {
                return CheckForBuildings();
            },
            Group = 0,
            ShortDescription = TranslationKeys.Office,
        });

        //Task 7
        Tasks.Add(new MissionTask
        {
            CustomCondition = () =>
            {
                return CheckForBuildings();
            },
            Group = 0,
            ShortDescription = TranslationKeys.Vet,
        });

        //Task 8
        Tasks.Add(new MissionTask
        {
            CustomCondition = () =>
            {
                return CheckForBuildings();
            },
            Group = 0,
            ShortDescription = TranslationKeys.Washing,
        });

        //Task 9
        Tasks.Add(new MissionTask
        {
            CustomCondition = () =>
            {
                return CheckForBuildings();
            },
            Group = 0,
            ShortDescription = TranslationKeys.Photography,
        });

        //Task 10
        Tasks.Add(new MissionTask
        {
            CustomCondition = () =>
            {
                return CheckForBuildings();
            },
            Group = 0,
            ShortDescription = TranslationKeys.Warehouse,
        });

    }

    #region Mission Stuff
    private void CheckReputation(RefreshShelterReputationEvent myEvent)
    {
    }

    /// <summary>
    /// First, each unfinished task is marked done when its building exists at level. Then each done
    /// task whose building is now missing is cleared. Finally, it returns whether Tasks[1] to
    /// Tasks[9] are all done. Example: with only Vet and Warehouse at level 2, Tasks[6] and
    /// Tasks[9] turn done, two refresh events fire, and the call returns false.
    /// </summary>
    private bool CheckForBuildings()
    {
        //Task 2
        if (!Tasks[1].Done)
        {
            // The index order is Tasks[1] DogEnclosure through Tasks[9] Warehouse, in the order
            // the tasks were added above.
            if (_shelter.DoesHaveBuilding(BuildingType.DogEnclosure, level))
            {
                Tasks[1].Done = true;
                // Refresh fires only on a change, so repeated calls with no new buildings fire
                // nothing.
                _signalBus.Fire<RefreshMissionTasksEvent>();
            }
        }
        //Task 3
        if (!Tasks[2].Done)
        {
            if (_shelter.DoesHaveBuilding(BuildingType.CatEnclosure, level))
            {
                Tasks[2].Done = true;
                _signalBus.Fire<RefreshMissionTasksEvent>();
            }
        }
        
        //Task 4
        if (!Tasks[3].Done)
        {
            if (_shelter.DoesHaveBuilding(BuildingType.DogCageBuilding, level))
            {
                Tasks[3].Done = true;
                _signalBus.Fire<RefreshMissionTasksEvent>();
            }
        }
                
        //Task 5
        if (!Tasks[4].Done)
        {
            if (_shelter.DoesHaveBuilding(BuildingType.CatCageBuilding, level))
            {
                Tasks[4].Done = true;
                _signalBus.Fire<RefreshMissionTasksEvent>();
            }
        }
        
        //Task 6
        if (!Tasks[5].Done)
        {
            if (_shelter.DoesHaveBuilding(BuildingType.Office, level))
            {
                Tasks[5].Done = true;
                _signalBus.Fire<RefreshMissionTasksEvent>();
            }
        }

        //Task 7
        if (!Tasks[6].Done)
        {
            if (_shelter.DoesHaveBuilding(BuildingType.Vet, level))
            {
                Tasks[6].Done = true;
                _signalBus.Fire<RefreshMissionTasksEvent>();
            }
        }
        
        //Task 8
        if (!Tasks[7].Done)
        {
            if (_shelter.DoesHaveBuilding(BuildingType.Washing, level))
            {
                Tasks[7].Done = true;
                _signalBus.Fire<RefreshMissionTasksEvent>();
            }
        }
                
        //Task 9
        if (!Tasks[8].Done)
        {
            if (_shelter.DoesHaveBuilding(BuildingType.Photograph, level))
            {
                Tasks[8].Done = true;
                _signalBus.Fire<RefreshMissionTasksEvent>();
            }
        }
        
        //Task 10
        if (!Tasks[9].Done)
        {
            if (_shelter.DoesHaveBuilding(BuildingType.Warehouse, level))
            {
                Tasks[9].Done = true;
                _signalBus.Fire<RefreshMissionTasksEvent>();
            }
        }
        
        // Clears a task whose building is no longer found at this level, so a finished building
        // can be lost again. Flags just set in the first pass are queried again with the same
        // arguments.
        if(Tasks[1].Done && !_shelter.DoesHaveBuilding(BuildingType.DogEnclosure, level))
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

        if (Tasks[8].Done && !_shelter.DoesHaveBuilding(BuildingType.Photograph, level))
        {
            Tasks[8].Done = false;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }

        if (Tasks[9].Done && !_shelter.DoesHaveBuilding(BuildingType.Warehouse, level))
        {
            Tasks[9].Done = false;
            _signalBus.Fire<RefreshMissionTasksEvent>();
        }

        // Tasks[0] is excluded because it is the heading task whose condition returns this result.
        if (Tasks[1].Done && 
            Tasks[2].Done && 
            Tasks[3].Done && 
            Tasks[4].Done && 
            Tasks[5].Done && 
            Tasks[6].Done && 
            Tasks[7].Done && 
            Tasks[8].Done && 
            Tasks[9].Done)
        {
            return true;
        }

        return false;
        
    }

    #endregion

    public void UpdateIcons()
    {
    }


    #region Mission End
    /// <summary>
    /// Nothing to undo, since SetTasks subscribes to no signals.
    /// </summary>
    private void EndMission()
    {
        
    }
    #endregion
}
