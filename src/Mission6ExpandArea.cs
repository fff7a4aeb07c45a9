/*
 * Runs a two-step mission that first checks for reputation in the main shelter and then for
 * expansion land bought by the player. Both tasks are judged by CustomCondition delegates. The
 * second task's OnStart points the tutorial arrow at the computer, empties and locks the animal
 * queue, unblocks terrain expansion and passes the build-mode info action. EndMission reverses the
 * animal lock and the arrow and leaves expansion unblocked.
 */
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using Zenject;

public class Mission6ExpandArea : IMission
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly ReputationManager _reputation;
    [Inject] private readonly ExpandSystemController _expandSystem;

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

        Tasks.Add(new MissionTask
        {
            CustomCondition = () =>
            {
                return CheckReputation();
            },
            Group = 0,
            ShortDescription = TranslationKeys.Mission5Task1
        });

        Tasks.Add(new MissionTask
        {
            CustomCondition = () =>
            {
                return CheckExpandAreaBought();
            },
            OnStart = OnStartExpandAreaTask,
            Group = 1,
            ShortDescription = TranslationKeys.Mission5Task2
        });
    }

    bool CheckExpandAreaBought()
    {
        // Counts only parcels the player expanded in the main shelter's area, so a single bought
        // parcel satisfies the check.
        return _expandSystem.GetExpandArea(ShelterName.Main).ExpandedParcellsByPlayerAmount() > 0;
    }

    bool CheckReputation()
    {
        // Reputation level 0 keeps the task open; any level of 1 or more passes.
        if(_reputation.GetReputationLevel(ShelterName.Main) > 0)
        {
            return true;
        }

        return false;
    }

    public void UpdateIcons()
    {
    }

    void OnStartExpandAreaTask()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent()
        {
            itemID = ItemID.Other_Computer,
            Show = true
        });

        // The animal queue is emptied and random arrivals are locked while the player works on
        // expansion; EndMission lifts the lock.
        _signalBus.Fire(new RemoveAllAnimalsToTakeEvent(AnimalType.Dog, AnimalType.Cat, AnimalType.Puppy, AnimalType.Kitten));
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(true, AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten));

        _signalBus.Fire(new ToggleBlockExpandTerrainEvent()
        {
            Block = false
        });

        _signalBus.Fire(new PassActionEvent()
        {
            Action = PlayerAction.ShowInfoAboutBuildMode
        });
    }


    void EndMission()
    {
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false, AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten));

        // Block is set to false here as well, so expansion ends up unblocked even if the second
        // task's OnStart never ran.
        _signalBus.Fire(new ToggleBlockExpandTerrainEvent()
        {
            Block = false
        });

        _signalBus.Fire(new ToggleTutorialArrowEvent()
        {
            itemID = ItemID.Other_Computer,
            Show = false
        });
    }

    #endregion
}
