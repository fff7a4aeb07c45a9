/*
 * Counts how many different animals the player has petted and reports that count to a Steam stat.
 * Each animal is counted once by its key. The list of keys is stored with the save, and the first
 * load replaces it.
 */
using Zenject;
using System.Collections.Generic;
using UnityEngine;

public class UsingLaserAchievement : MonoBehaviour
{
    [SerializeField]
    private string _statName = "Laser";

    private List<string> _catsPlayedWith = new List<string>();

    [Inject]
    private readonly SignalBus _signalBus;
    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    [Inject]
    private readonly SaveLoadGameManager _saveLoadGameManager;

    private void OnEnable()
    {
        _signalBus.Subscribe<AnimalPetEvent>(AnimalPet);
        _signalBus.Subscribe<SaveGameEvent>(Save);
        _signalBus.Subscribe<FirstLoadGameEvent>(Load);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<AnimalPetEvent>(AnimalPet);
        _signalBus.Unsubscribe<SaveGameEvent>(Save);
        _signalBus.Unsubscribe<FirstLoadGameEvent>(Load);
    }

    private void AnimalPet(AnimalPetEvent myEvent)
    {
        string animalKey = myEvent.Animal.Key;
        // An animal already in the list changes nothing, so petting the same one twice counts
        // once.
        if (_catsPlayedWith.Contains(animalKey))
        {
            return;
        }
        _catsPlayedWith.Add(animalKey);

        // The stat is only raised, never lowered. For example, with the stat at 4, a fifth key
        // sets it to 5, while a third key leaves it unchanged.
        if (_catsPlayedWith.Count <= _steamCommunicator.GetIntStat(_statName))
        {
            return;
        }
        _steamCommunicator.SetStat(_statName, _catsPlayedWith.Count);
    }

    private void Save()
    {
        _saveLoadGameManager.SaveData.CatsPlayedWithLaserSave.AnimalKeys = _catsPlayedWith.ToArray();
    }

    private void Load()
    {
        // The list is cleared before loading, so a save with no laser data leaves it empty instead
        // of keeping keys from before.
        _catsPlayedWith.Clear();

        if (_saveLoadGameManager.SaveData.CatsPlayedWithLaserSave == null) return;
        foreach (string key in _saveLoadGameManager.SaveData.CatsPlayedWithLaserSave.AnimalKeys)
        {
            _catsPlayedWith.Add(key);
        }
    }
}
