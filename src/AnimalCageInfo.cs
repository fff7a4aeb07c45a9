/*
 * Tracks which Cage an animal is linked to, and whether it is inside that cage right now. SetCage
 * swaps the link and tells the previous cage to drop the animal. Disabling the component
 * disconnects the animal from its cage and clears the link.
 */
using UnityEngine;

[RequireComponent(typeof(AnimalInfo))]
public class AnimalCageInfo : MonoBehaviour
{
    private AnimalInfo _animalInfo;
    public Cage MyCage { get; private set; }

    public bool IsInsideCage
    {
        get
        {
            if (MyCage == null) return false;
            if (_animalInfo == null) return false;
            // A held animal counts as outside even when its reported location matches the cage.
            if (_animalInfo.Interaction.IsHeld()) return false;
            if (_animalInfo.LocationChecker == null) return false;
            if (_animalInfo.LocationChecker.Location == null) return false;
            return _animalInfo.LocationChecker.Location.gameObject == MyCage.gameObject;
        }
    }

    private void OnDisable()
    {
        DisconnectCage();
    }
    private void Awake()
    {
        _animalInfo = GetComponent<AnimalInfo>();
    }

    private void DisconnectCage()
    {
        if (!MyCage) return;

        if (_animalInfo != null)
            MyCage.DisconnectAnimal(_animalInfo);

        MyCage = null;
    }

    public void SetCage(Cage cage)
    {
        // Passing the same cage again leaves it connected, while passing null disconnects the old
        // one.
        if (MyCage != null && MyCage != cage && _animalInfo != null)
            MyCage.DisconnectAnimal(_animalInfo);

        MyCage = cage;
    }
}
