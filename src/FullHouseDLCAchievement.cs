/*
 * Unlocks a single achievement once the database holds at least 5 Puppy and 5 Kitten animals. It
 * checks each time the adopted list changes. The component turns itself off once the achievement
 * is held or set, and OnDisable then unsubscribes, so no further checks run.
 */
using UnityEngine;
using System.Linq;
using Zenject;


/// <summary>
/// Zarządza osiągnięciem Pełny dom wersji oculusowej. Zaliczane, gdy w schronisku jest co najmniej 5 szczeniąt i 5 kociąt.
/// </summary>
public class FullHouseDLCAchievement : MonoBehaviour
{
    [UnityEngine.SerializeField]
    private string _achievementName = "Puppies Kittens Full House";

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
        // If the achievement is already held, turning the component off stops all later checks,
        // because OnDisable removes the subscription.
        if(_steamCommunicator.GetAchievement(_achievementName)){
            this.enabled = false;
            return;
        }

        if (MeetsRequirements())
        {
            _steamCommunicator.SetAchievement(_achievementName);
            this.enabled = false;
        }
    }

    private bool MeetsRequirements()
    {
        // Puppies are counted first so the kitten query is skipped when there are too few. For
        // example, 5 puppies and 4 kittens gives false.
        int puppies = _animalDatabase.GetAnimals().Where(animal => animal.AnimalInfo.Type == AnimalType.Puppy).Count();
        if(puppies < 5)
        {
            return false;
        }

        int kittens = _animalDatabase.GetAnimals().Where(animal => animal.AnimalInfo.Type == AnimalType.Kitten).Count();
        if(kittens < 5)
        {
            return false;
        }

        return true;
    }
}
