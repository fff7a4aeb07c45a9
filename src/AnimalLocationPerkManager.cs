/*
 * Gives a caged animal a dirt perk that matches how dirty its cage is. Each frame CheckForCage
 * first finds and caches the CageDirtiness under the current cage, or clears the cache when the
 * animal is no longer in a cat or dog cage. TryAssignPerkByCageDirt then compares the cached dirt
 * points with the x and y thresholds from AnimalSetting. It adds one dirt perk with a one-second
 * lifetime and removes the other.
 */
using UnityEngine;
using Zenject;

public class AnimalLocationPerkManager : MonoBehaviour
{
    [Inject] AnimalInfo _animalInfo;
    [Inject] AnimalSetting _animalSetting;

    [SerializeField] AnimalPerk _veryDirtyPerk, _dirtyPerk;

    /// <summary>
    /// Cached per cage visit; null means the animal is not in a cage or no CageDirtiness was found.
    /// </summary>
    CageDirtiness cageDirtiness;

    void Update()
    {
        // Order matters: the cage lookup must refresh the cache before dirt is read in the same
        // frame.
        CheckForCage();
        TryAssignPerkByCageDirt();
    }

    void TryAssignPerkByCageDirt()
    {
        if (cageDirtiness == null)
            return;
        
        // Range (x, y]: with thresholds (10, 20), 15 points gives the dirty perk and 25 gives the
        // very dirty perk. At 10 or below neither branch runs and nothing is added or removed
        // here. Because the perk is re-added every frame with a 1-second timer, a Status or
        // Internal perk stays only while this condition holds and lapses about a second after it
        // stops.
        if (cageDirtiness.FinalDirtPoints > _animalSetting.DirtPerkThreshold.x && cageDirtiness.FinalDirtPoints <= _animalSetting.DirtPerkThreshold.y)
        {
            _animalInfo.Parameters.AddPerk(_dirtyPerk, 1f);
            _animalInfo.Parameters.RemovePerk(_veryDirtyPerk);
        }
        else if (cageDirtiness.FinalDirtPoints > _animalSetting.DirtPerkThreshold.y)
        {
            _animalInfo.Parameters.AddPerk(_veryDirtyPerk, 1f);
            _animalInfo.Parameters.RemovePerk(_dirtyPerk);
        }
    }

    void CheckForCage()
    {
        if (_animalInfo == null)
            return;
        
        if (_animalInfo.LocationChecker == null)
            return;
        
        // Leaving both cage types drops the cache, so the next cage visit looks up its own
        // CageDirtiness.
        if (_animalInfo.LocationChecker.CurrentLocation != LocationType.CatCage && _animalInfo.LocationChecker.CurrentLocation != LocationType.DogCage)
        {
            cageDirtiness = null;
            return;
        }
        
        // Once found, the component is kept for the rest of the visit and not searched for again
        // each frame.
        if (cageDirtiness != null)
            return;
        
        if (_animalInfo.LocationChecker.ObjectOfLocation == null)
            return;
        
        if (_animalInfo.LocationChecker.ObjectOfLocation.transform.childCount == 0)
            return;

        // Takes the first CageDirtiness under the cage object, which may be the cage object
        // itself.
        cageDirtiness = _animalInfo.LocationChecker.ObjectOfLocation.GetComponentInChildren<CageDirtiness>();
    }
}
