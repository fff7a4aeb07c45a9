/*
 * Counts the animals taken in and mirrors the total to a Steam stat. The counter goes up on each
 * AnimalTakenIn action and the full total is sent with SetStat. It is written to the save data on
 * save and restored on the first load.
 */
using Zenject;
using UnityEngine;

public class TakenInAnimalsAchievement : MonoBehaviour
{
    [SerializeField] private string _steamStat = "Taken in animals";

    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly SaveLoadGameManager _saveLoadGameManager;

    private int TakenInAnimals;

    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(AnimalAdopted);
        _signalBus.Subscribe<SaveGameEvent>(Save);
        _signalBus.Subscribe<FirstLoadGameEvent>(Load);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(AnimalAdopted);
        _signalBus.Unsubscribe<SaveGameEvent>(Save);
        _signalBus.Unsubscribe<FirstLoadGameEvent>(Load);
    }

    private void AnimalAdopted(PassActionEvent myEvent)
    {
        if (myEvent.Action != PlayerAction.AnimalTakenIn)
        {
            return;
        }

        TakenInAnimals++;

        // The absolute total is sent, not a change, so Steam always holds the local count,
        // including after a load.
        _steamCommunicator.SetStat(_steamStat, TakenInAnimals);
    }

    private void Save()
    {
        _saveLoadGameManager.SaveData.TakenInAnimals = TakenInAnimals;
    }

    /// <summary>
    /// Replaces the counter with the saved value, so counts made before the load are dropped.
    /// </summary>
    private void Load()
    {
        TakenInAnimals = _saveLoadGameManager.SaveData.TakenInAnimals;
    }
}
