/*
 * Applies timed perks to an animal once per second through a repeating UpdatePerks call. Hunger or
 * thirst over 70, and hunger over 80, each re-add a perk with a duration argument of 3 on every
 * tick while the condition holds. Two counters rise while the animal is in a cat or dog cage and
 * reset when it leaves. When the counters reach their setting thresholds, they grant a depression
 * perk and a comfort perk that depends on the cage level. Public methods let other code add or
 * remove the not-cared-for, wet and soaped perks directly.
 */
using UnityEngine;
using Zenject;

public class AnimalConditionController : MonoBehaviour
{
    [Inject] private readonly AnimalInfo _animalInfo;
    [Inject] private readonly AnimalSetting _animalSetting;
    [Inject] private readonly PerksDataBase _perksDataBase;
    private float _depressionTimer;
    private float _comfortTimer;
    /// <summary>
    /// Seconds between UpdatePerks calls; each call adds one to the counters, so their values are
    /// in seconds.
    /// </summary>
    private const int _checkTime = 1;
    private const int _animalNotCaredForTime = 2;

    private void Start()
    {
        InvokeRepeating("UpdatePerks", 0, _checkTime);
    }

    private void UpdatePerks()
    {
        FullAndDrunkChecker();
        DepressionTimer();
        CheckFullBelly();
        CageComfortablenessTimer();
    }

    private void CheckFullBelly()
    {
        if (_perksDataBase.FullBellyHappyPetPerk == null)
        {
            Debug.LogWarning("Missing FullBellyHappyPetPerk perk in " + gameObject.name);
            return;
        }

        if (_animalInfo.InternalState.Hunger > 80)
            _animalInfo.Parameters.AddPerk(_perksDataBase.FullBellyHappyPetPerk, _checkTime + 2);
    }

    private void FullAndDrunkChecker()
    {
        if (_perksDataBase.FullAndDrunkBladderModifierPerk == null)
        {
            Debug.LogWarning("Missing full and drunk bladder modifier perk in " + gameObject.name);
            return;
        }

        if (_animalInfo.InternalState.Hunger > 70 || _animalInfo.InternalState.Thirst > 70)
            _animalInfo.Parameters.AddPerk(_perksDataBase.FullAndDrunkBladderModifierPerk, _checkTime + 2);
    }

    public void ResetDepressiongTimer()
    {
        _depressionTimer = 0;
    }

    private void DepressionTimer()
    {
        if (_animalInfo.LocationChecker.CurrentLocation != LocationType.CatCage && _animalInfo.LocationChecker.CurrentLocation != LocationType.DogCage)
        {
            ResetDepressiongTimer();
            return;
        }

        // The counter stops at the threshold, so the perk is re-added on every tick after that.
        // For example, with a threshold of 30, ticks 1 to 29 only count, and from tick 30 on the
        // perk is added with duration 12.
        if (_depressionTimer < _animalSetting.DepressionAfterTime)
            _depressionTimer++;
        if (_depressionTimer < _animalSetting.DepressionAfterTime) return;

        _animalInfo.Parameters.AddPerk(_perksDataBase.DepressionPerk, _checkTime * 12);
    }

    private void CageComfortablenessTimer()
    {
        if (_animalInfo.LocationChecker == null)
        {
            Debug.LogError("Location checker is null in animal");
            return;
        }

        if (_animalInfo.LocationChecker.CurrentLocation != LocationType.CatCage && _animalInfo.LocationChecker.CurrentLocation != LocationType.DogCage)
        {
            _comfortTimer = 0;
            return;
        }

        // Returns before counting when the cage link or its info is missing, so comfort time
        // builds only while a cage is known.
        if (NullCaught(_animalInfo)) return;

        if (_comfortTimer < _animalSetting.ComfortAfterTime)
            _comfortTimer++;
        if (_comfortTimer < _animalSetting.ComfortAfterTime) return;

        // Only level 2 and level 3 cages give a comfort perk; any other level adds nothing.
        switch (_animalInfo.AnimalCageInfo.MyCage.Info.Level)
        {
            case 2:
                _animalInfo.Parameters.AddPerk(_perksDataBase.ComfortPerkLvl2, _checkTime * 5);
                break;
            case 3:
                _animalInfo.Parameters.AddPerk(_perksDataBase.ComfortPerkLvl3, _checkTime * 5);
                break;
        }
    }

    private bool NullCaught(AnimalInfo animal)
    {
        if (animal == null) return true;
        if (animal.AnimalCageInfo == null) return true;
        if (animal.AnimalCageInfo.MyCage == null) return true;
        if (animal.AnimalCageInfo.MyCage.Info == null)
        {
            Debug.LogError($"Info of animals cage is null");
            return true;
        }
        return false;
    }

    #region CareForAnimals

    public void AnimalLongNotCaredFor()
    {
        _animalInfo.Parameters.AddPerk(_perksDataBase.AnimalNotCaredFor, _animalNotCaredForTime);
    }

    public void AnimalCaredFor()
    {
        _animalInfo.Parameters.RemovePerk(_perksDataBase.AnimalNotCaredFor);
    }

    public void AnimalIsWet(float timer)
    {
        _animalInfo.Parameters.AddPerk(_perksDataBase.AnimalWet, timer);
    }

    public void AnimalIsSoaped(float timer)
    {
        _animalInfo.Parameters.AddPerk(_perksDataBase.AnimalSoaped, timer);
    }
    #endregion
}
