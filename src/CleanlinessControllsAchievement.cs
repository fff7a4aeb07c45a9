/*
 * Counts cleanliness controls passed perfectly and writes the running total to a Steam stat after
 * each one. The total is stored in save data on SaveGameEvent and replaced from it on
 * FirstLoadGameEvent.
 */
using UnityEngine;
using Zenject;

/// <summary>
/// Zarządza łączną ilością zaliczonych testów czystości
/// </summary>
public class CleanlinessControllsAchievement : MonoBehaviour
{

    [UnityEngine.SerializeField]
    private string _statName = "Passed Clean Controls";



    [Inject]
    private readonly SaveLoadGameManager _saveLoadGameManager;

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    private int _cleanlinessControlls;

    private void OnEnable()
    {
        _signalBus.Subscribe<SaveGameEvent>(Save);
        _signalBus.Subscribe<FirstLoadGameEvent>(Load);
        _signalBus.Subscribe<PassActionEvent>(PassedCleanlinessControll);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<SaveGameEvent>(Save);
        _signalBus.Unsubscribe<FirstLoadGameEvent>(Load);
        _signalBus.Unsubscribe<PassActionEvent>(PassedCleanlinessControll);
    }

    private void PassedCleanlinessControll(PassActionEvent myEvent)
    {
        // Only perfect passes count; any other pass or result leaves the total unchanged.
        if(myEvent.Action != PlayerAction.CleanlinessControlPassedPerfectly)
        {
            return;
        }

        _cleanlinessControlls++;

        // Writes the absolute total, not an increment, so the stat tracks this save's count. For
        // example, a loaded 4 followed by one pass sets the stat to 5.
        _steamCommunicator.SetStat(_statName, _cleanlinessControlls);
    }

    private void Save()
    {
        _saveLoadGameManager.SaveData.CleanlinessControlls = _cleanlinessControlls;
    }

    private void Load()
    {
        _cleanlinessControlls = _saveLoadGameManager.SaveData.CleanlinessControlls;
    }
}
