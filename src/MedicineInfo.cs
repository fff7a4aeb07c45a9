/*
 * Handles a medicine item with a limited number of uses that the player gives to an animal. Use
 * stores the targeted animal, and OnEndAnimation applies the medicine to it. OnEndAnimation then
 * either puts the item back in the player's hand or drops and hides it once its last use is spent.
 * The remaining count is saved and restored through Int_1.
 */
using UnityEngine;
using Zenject;

public class MedicineInfo : GivableToAnimal, ISaveLoad, ILimitedUsageItem
{
    [SerializeField]
    private int _maxAmountOfUsages = 1;
    [SerializeField]
    private int _amountOfUse = 1;

    [SerializeField]
    private Medicine _medicine = Medicine.Injection;

    /// <summary>
    /// Set by Use and cleared at the end of OnEndAnimation; the medicine is applied only if it is
    /// set.
    /// </summary>
    private AnimalInfo _animalToApplyMed;

    public float GetMaxUsages()
    {
        return _maxAmountOfUsages;
    }

    public float GetCurrentUsagesLeft()
    {
        return _amountOfUse;
    }

    public override void OnEndAnimation()
    {
        base.OnEndAnimation();

        if (_animalToApplyMed)
        {
            _animalToApplyMed.DiseasesController.ApplyMedicine(_medicine, true);
        }

        // Checked before the decrement: with 2 uses the item is picked up again and the count
        // drops to 1; with 1 use it is dropped and hidden, leaving 0.
        if (_amountOfUse > 1)
        {
            gameObject.SetActive(true);
            gameObject.transform.parent = null;
            gameObject.transform.localScale = Vector3.one;
            _player.PickUp(this, false,false);

            if (alternativeObjectToGive != null)
            {
                alternativeObjectToGive.SetActive(false);
                // The alternative model is hidden and parked at this object's origin for the next
                // use.
                alternativeObjectToGive.transform.parent = transform;
                alternativeObjectToGive.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            _player.TryToDropObject(null, true);

            if (alternativeObjectToGive != null)
            {
                alternativeObjectToGive.SetActive(false);
            }

            gameObject.SetActive(false);
        }

        _amountOfUse--;

        _animalToApplyMed = null;
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        SetInteractionWithAnimal(interactable);

        base.ShowInteractInfoWithOtherObject(interactable);
    }

    public override void Use()
    {
        base.Use();

        _animalToApplyMed = _animal;
    }

    protected override void SetInteractionWithAnimal(Interactable interactable)
    {
        base.SetInteractionWithAnimal(interactable);

        _focusedAnimal = interactable as AnimalInteraction;
        if (_focusedAnimal == null)
        {
            return;
        }
        if (!TryGetInteractionType(InteractableTypes.Animal, out Interaction animalInteraction))
        {
            return;
        }

        var animalType = _focusedAnimal.AnimalInfo.Type;

        // An empty _onlyAnimalTypes list allows every animal type; otherwise unlisted types get a
        // red notice and the action is forbidden.
        if (_onlyAnimalTypes.Count != 0 && !_onlyAnimalTypes.Contains(animalType))
        {
            animalInteraction.SetInfo("", TranslationKeys.PuppiesAndKittensPurpose, Color.red);
            animalInteraction.ActionForbidden = true;

            return;
        }
    }

    public override void OnExitFocusWithOther(Interactable interactable)
    {
        _focusedAnimal = null;

        base.OnExitFocusWithOther(interactable);
    }

    public SaveLoadInfo PassSaveInfo()
    {
        var info = new SaveLoadInfo() { Int_1 = _amountOfUse };
        return info;
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _amountOfUse = saveLoadInfo.Int_1;
    }
}
