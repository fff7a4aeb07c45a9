/*
 * Checks the animal's location every three seconds and prints a console message when it is outside
 * the six accepted locations. The check is skipped while the object is inactive or while the
 * player is holding this animal's interaction. Nothing is corrected; the result is only logged.
 */
using UnityEngine;
using Zenject;

public class AnimalLocationAntybug : MonoBehaviour
{
    [Inject] AnimalInfo _animalInfo;
    [Inject] PlayerHandle _player;

    void Start()
    {
        // First check runs 3 seconds after Start, then repeats every 3 seconds.
        InvokeRepeating(nameof(CheckLocation), 3f, 3f);
    }

    void CheckLocation()
    {
        bool locationFit = false;

        if (gameObject.activeSelf == false)
            return;
        if (gameObject.activeInHierarchy == false)
            return;

        // An animal being carried by the player is allowed to be anywhere, so no location is
        // judged.
        if (_player.HeldInteractable() && _player.HeldInteractable() == _animalInfo.Interaction)
            return;

        // Any one of these six location types marks the location as acceptable; every other
        // location type leads to the message below.
        if (_animalInfo.LocationChecker.CurrentLocation == LocationType.DogRun)
            locationFit = true;
        if (_animalInfo.LocationChecker.CurrentLocation == LocationType.CatRun)
            locationFit = true;
        if (_animalInfo.LocationChecker.CurrentLocation == LocationType.DogCage)
            locationFit = true;
        if (_animalInfo.LocationChecker.CurrentLocation == LocationType.CatCage)
            locationFit = true;
        if (_animalInfo.LocationChecker.CurrentLocation == LocationType.Surgery)
            locationFit = true;
        if (_animalInfo.LocationChecker.CurrentLocation == LocationType.WashingBuilding)
            locationFit = true;

        if (!locationFit)
        {
            print("Zła lokacja");
        }
    }
}
