/*
 * Each time the adopted-animals list changes, counts the Dog and Cat animals and checks three
 * tiers, 10, 5 and 3. A tier unlocks the achievement named with that number appended to the base
 * name, once both counts reach it. Tiers already unlocked are skipped, and several tiers can
 * unlock on one event.
 */
using UnityEngine;
using System.Linq;
using Zenject;

/// <summary>
/// Klasa odpowiedzialna za zaliczenie osiągnięcia Full House
/// </summary>
public class FullHouseAchievement : MonoBehaviour
{
    [UnityEngine.SerializeField]
    private string _achievementName = "Full House";

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly MyAnimalsDataBase _animalDatabase;

    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    private void OnEnable()
    {
        _signalBus.Subscribe<UpdateListsOfAdoptedAnimalsEvent>(UpdatedListOfAdoptedAnimals);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<UpdateListsOfAdoptedAnimalsEvent>(UpdatedListOfAdoptedAnimals);
    }

    private void UpdatedListOfAdoptedAnimals()
    {
        int dogs = _animalDatabase.GetAnimals().Where(animal => animal.AnimalInfo.Type == AnimalType.Dog).Count();
        int cats = _animalDatabase.GetAnimals().Where(animal => animal.AnimalInfo.Type == AnimalType.Cat).Count();

        CheckAchievement(_achievementName, dogs, cats, 10);
        CheckAchievement(_achievementName, dogs, cats, 5);
        CheckAchievement(_achievementName, dogs, cats, 3);
    }

    /// <summary>
    /// Both counts must reach the tier. For example, with 6 dogs and 4 cats, tier 10 fails, tier 5
    /// fails on cats, and tier 3 unlocks "Full House 3".
    /// </summary>
    private void CheckAchievement(string name, int dogs, int cats, int achPuppies)
    {
        if(dogs < achPuppies)
        {
            return;
        }

        if(cats < achPuppies)
        {
            return;
        }

        // The name built here, such as "Full House 5", must match the achievement name on Steam.
        if(_steamCommunicator.GetAchievement($"{name} {achPuppies}"))
        {
            return;
        }

        _steamCommunicator.SetAchievement($"{name} {achPuppies}");
    }

}
