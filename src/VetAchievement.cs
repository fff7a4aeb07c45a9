/*
 * Grants a Steam achievement once the player has pulled out a tick, used a bandage and stuck on a
 * band-aid. Each of these actions sets its own flag on a progress object, and the order does not
 * matter. The object is stored in the save data on save and replaced from there on the first load,
 * or started fresh if none was saved.
 */
using System;
using Zenject;
using UnityEngine;

public class VetAchievement : MonoBehaviour
{

    [SerializeField] private string _achievementName = "Veterinarian";

    private VetAchievementSave _save = new VetAchievementSave();

    [Inject]
    private readonly SaveLoadGameManager _saveLoadGameManager;

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(Bought);
        _signalBus.Subscribe<SaveGameEvent>(Save);
        _signalBus.Subscribe<FirstLoadGameEvent>(Load);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(Bought);
        _signalBus.Unsubscribe<SaveGameEvent>(Save);
        _signalBus.Unsubscribe<FirstLoadGameEvent>(Load);
    }

    private void Bought(PassActionEvent myEvent)
    {
        if (myEvent.Action == PlayerAction.PulledTick)
        {
            _save.TickPulledOut = true;
        }
        else if (myEvent.Action == PlayerAction.BandageUsed)
        {
            _save.BreakBandaged = true;
        }
        else if (myEvent.Action == PlayerAction.StuckBandAid)
        {
            _save.WoundHealed = true;
        }
        else
        {
            // Other actions leave early and never reach the completion check.
            return;
        }
        // The achievement call happens only when all three flags are true. It repeats on every
        // later qualifying action.
        if (_save.BreakBandaged == false)
        {
            return;
        }
        if (_save.TickPulledOut == false)
        {
            return;
        }
        if (_save.WoundHealed == false)
        {
            return;
        }
        
        _steamCommunicator.SetAchievement(_achievementName);
    }

    private void Save()
    {
        _saveLoadGameManager.SaveData.VetAchievementSave = _save;
    }

    private void Load()
    {
        _save = _saveLoadGameManager.SaveData.VetAchievementSave ?? new VetAchievementSave();
    }
}
