/*
 * Keeps a list of distinct animal keys the player has petted and saves it with the game. It adds
 * one to a Steam stat only when the list grows past the stat's current value. Because of this,
 * reloading or petting the same animal again never inflates the stat. The list is replaced from
 * save data on FirstLoadGameEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

/// <summary>
/// Zarządza statystyką liczby różnych pogłaskanych zwierząt
/// </summary>
public class PetAnimalsAchievement : MonoBehaviour
{
    [UnityEngine.SerializeField]
    private string _statName = "Pat Pat";

    private List<string> _animalsPet = new List<string>();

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

    /// <summary>
    /// Gdy pupil jest pogłaskany dodajemy go do listy pogłaskanych
    /// </summary>
    /// <param name="myEvent">Zawiera data pupila</param>
    private void AnimalPet(AnimalPetEvent myEvent)
    {
        string animalKey = myEvent.Animal.Key;
        // Keys already in the list are ignored, so each animal counts once per save.
        if(_animalsPet.Contains(animalKey))
        {
            return;
        }

        _animalsPet.Add(animalKey);

        // For example, if the stat is 4 and the list grows to 5, one is added and the stat becomes
        // 5. If the list was reloaded with only 3 keys, new pets add nothing until the list passes
        // 4.
        if(_animalsPet.Count <= _steamCommunicator.GetIntStat(_statName))
        {
            return;
        }

        _steamCommunicator.AddToStat(_statName, 1);
    }

    private void Save()
    {
        _saveLoadGameManager.SaveData.PetAnimalsSave.AnimalKeys = _animalsPet.ToArray();
    }

    private void Load()
    {
        _animalsPet.Clear();
        // With no pet data in the save, the list stays empty after the clear.
        if (_saveLoadGameManager.SaveData.PetAnimalsSave == null) return;
        foreach(string key in _saveLoadGameManager.SaveData.PetAnimalsSave.AnimalKeys)
        {
            _animalsPet.Add(key);
        }
    }
}
