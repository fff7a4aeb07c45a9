/*
 * Defines a one-task mission that completes once the Main shelter's reputation level is above 1.
 * SetTasks releases random animal offers, builds the list and sets EndMission, which hides the
 * computer arrow. Nothing is saved or loaded.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using UnityEngine;
using Zenject;

public class Mission11Reputation : IMission
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly ReputationManager _reputation;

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
        // The false flag releases random animal offers of the four types, undoing a lock an
        // earlier mission may have left in place.
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false, new []{AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten}));

        MissionPassedText = TranslationKeys.AllTasksCompleted;
        Tasks = new List<MissionTask>();
        
        OnEndMission = EndMission;
        Initialized = true;

        //Task 1
        Tasks.Add(new MissionTask
        {
            CustomCondition = () =>
            {
                return CheckReputation();
            },
            Group = 0,
            ShortDescription = TranslationKeys.Mission5Task1,
        });

    }

    #region Mission Stuff

    private bool CheckReputation()
    {
        // The comparison is strict, so level 1 keeps the task open and level 2 or higher completes
        // it.
        if (_reputation.GetReputationLevel(ShelterName.Main) > 1)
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
    private void EndMission()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent
        {
            itemID = ItemID.Other_Computer,
            Show = false
        });
    }
    #endregion
}
