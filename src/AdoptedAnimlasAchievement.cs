/*
 * Counts adoptions and vehicle departures of dogs and cats, adds one to a Steam stat for each, and
 * keeps a second Steam stat as the highest count reached. The running count is written to save
 * data on SaveGameEvent and restored on FirstLoadGameEvent, so it carries across sessions.
 */
using UnityEngine;
using Zenject;

/// <summary>
/// Zarządza osiągnięciem adoptowania animals
/// </summary>
public class AdoptedAnimlasAchievement : MonoBehaviour
{

    [UnityEngine.SerializeField]
    private string _statOnSteam = "Animals Adopted";

    [UnityEngine.SerializeField]
    private string _statOnSave = "Adopted Animals";


    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly SaveLoadGameManager _saveLoadGameManager;

    private int AdoptedAnimals;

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
        // Four actions count as an adoption here: the two vehicle-departure actions as well as
        // puppy and kitten adoption.
        if(myEvent.Action != PlayerAction.VehicleGoneDog &&
            myEvent.Action != PlayerAction.VehicleGoneCat &&
            myEvent.Action != PlayerAction.PuppyAdopted &&
            myEvent.Action != PlayerAction.KittenAdopted)
        {
            return;
        }

        AdoptedAnimals++;

        _steamCommunicator.AddToStat(_statOnSteam, 1);

        // The stat only grows. For example, if it already holds 7 and a reloaded count reaches 5,
        // nothing is written; at 8 it is set to 8.
        if(AdoptedAnimals <= _steamCommunicator.GetIntStat(_statOnSave))
        {
            return;
        }

        _steamCommunicator.SetStat(_statOnSave, AdoptedAnimals);
    }

    private void Save()
    {
        _saveLoadGameManager.SaveData.AdoptedAnimals = AdoptedAnimals;
    }

    private void Load()
    {
        AdoptedAnimals = _saveLoadGameManager.SaveData.AdoptedAnimals;
    }
}
