/*
 * Decides, while an animal is carried, whether it may be put on the focused station, and fills the
 * tooltip slots. The constructor makes sure the animal's interaction list has entries for the
 * puppy washing station and the washing place, and caches its vehicle entry.
 * TryChangeInteractionState is the entry point for a focused interactable. It looks up the
 * matching entry, dispatches on its type, and sets ActionForbidden and tooltips, or remembers a
 * vehicle for CheckVehicleFocus. The location methods write the RightAdditional and AdditionalInfo
 * slots from a location type.
 */
using Zenject;
using UnityEngine;

public class TooltipsWhileHoldingAnimal
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly PlayerInfo _playerInfo;

    private AnimalInteraction _animalInteraction;
    /// <summary>
    /// Cached in the constructor; it stays null if the animal has no vehicle entry, and
    /// CheckVehicleFocus then does nothing.
    /// </summary>
    private Interaction _vehicleInteraction;
    /// <summary>
    /// Last vehicle seen by TryChangeInteractionState; CheckVehicleFocus does nothing until one is
    /// set.
    /// </summary>
    private Vehicle _vehicle;

    public TooltipsWhileHoldingAnimal(AnimalInteraction animal)
    {
        _animalInteraction = animal;

        // Entries are added only when absent, so a second instance for the same animal adds no
        // duplicates. Both entries use UseFocused with a press cursor and no sound.
        if (!_animalInteraction.TryGetInteractionType(InteractableTypes.WashingPuppiesStation, out Interaction value))
        {
            _animalInteraction.Interactions.Add(new(
                "",
                InteractableTypes.WashingPuppiesStation,
                InteractionTypes.UseFocused,
                false,
                CursorType.Press,
                SoundID.UNASSIGNED
            ));
        }

        if (!_animalInteraction.TryGetInteractionType(InteractableTypes.WashingPlace, out value))
        {
            _animalInteraction.Interactions.Add(new(
                "",
                InteractableTypes.WashingPlace,
                InteractionTypes.UseFocused,
                false,
                CursorType.Press,
                SoundID.UNASSIGNED
            ));
        }

        _animalInteraction.TryGetInteractionType(InteractableTypes.Vehicle, out _vehicleInteraction);
    }

    public bool TryChangeInteractionState(Interactable interactable)
    {
        // Any null input, or an interactable type with no entry on this animal, returns false and
        // changes nothing.
        if (_animalInteraction == null)
            return false;

        if (interactable == null)
            return false;

        if (!_animalInteraction.TryGetInteractionType(interactable.InteractableType, out Interaction interaction))
        {
            return false;
        }

        // Dispatch uses the entry's InteractionObject. Each handler gets the interactable cast
        // with as, so a mismatched class arrives as null and the handler returns early, while this
        // method still reports true.
        switch (interaction.InteractionObject)
        {
            case InteractableTypes.SurgeryTable:
                OnDetectSurgeryTable(interactable as SurgeryTable, interaction);
                break;

            case InteractableTypes.WashingPlace:
                OnDetectWashingPlace(interactable as WashingPlace, interaction);
                break;

            case InteractableTypes.PhotoTable:
                OnDetectPhotoTable(interactable as PhotoStation, interaction);
                break;

            case InteractableTypes.WashingPuppiesStation:
                OnDetectWashingPuppiesStation(interactable as WashingPuppyShelf, interaction);
                break;

            case InteractableTypes.Vehicle:
                // A vehicle is only remembered here; its availability is evaluated later by
                // CheckVehicleFocus.
                _vehicle = interactable as Vehicle;
                break;

            // An entry whose type has no case here returns false, just like a missing entry.
            default:
                return false;
        }

        return true;
    }

    private void OnDetectWashingPuppiesStation(WashingPuppyShelf washingPuppyShelf, Interaction interaction)
    {
        if (washingPuppyShelf == null)
            return;

        // Only puppies and kittens may use the station, and only while it is empty. Each refusal
        // switches the shelf to its no-interaction state and clears the put tooltip.
        if (_animalInteraction.AnimalInfo.Type == AnimalType.Puppy || _animalInteraction.AnimalInfo.Type == AnimalType.Kitten)
        {
            if (washingPuppyShelf.AnimalOnTable())
            {
                interaction.ActionForbidden = true;
                washingPuppyShelf.OnEnterNoInteraction();
                HidePutAnimalTooltip();
                return;
            }

            interaction.ActionForbidden = false;
            washingPuppyShelf.OnEnterCrossInteraction();
            ShowPutAnimalTooltip();
        }
        else
        {
            interaction.ActionForbidden = true;
            washingPuppyShelf.OnEnterNoInteraction();
            HidePutAnimalTooltip();
        }
    }

    private void OnDetectPhotoTable(PhotoStation place, Interaction interaction)
    {
        if (place == null)
            return;

        // Occupancy is checked before trust, so no trust notification is fired when the table is
        // already taken.
        if (place.AnimalOnPhotoTable())
        {
            interaction.ActionForbidden = true;
            place.OnEnterNoInteraction();
            HidePutAnimalTooltip();
            return;
        }

        // A GeneralStatusLevel below the setting's MinTrusting blocks placement and fires the
        // notification on every call that reaches this check.
        if (_animalInteraction.AnimalInfo.InternalState.GeneralStatusLevel < _animalInteraction.AnimalInfo.AnimalSetting.MinTrusting)
        {
            interaction.ActionForbidden = true;
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.AnimalDontTrustToBePlace));
            place.OnEnterNoInteraction();
            HidePutAnimalTooltip();
            return;
        }

        ShowPutAnimalTooltip();
        interaction.ActionForbidden = false;
    }

    private void OnDetectWashingPlace(WashingPlace place, Interaction interaction)
    {
        if (place == null)
            return;

        // Checks run in order: cats, then puppies and kittens, then occupancy. Each refusal writes
        // its own red message into the entry through SetInfo. Only a type other than Cat, Puppy or
        // Kitten on a free place reaches ShowPutAnimalTooltip.
        if (_animalInteraction.AnimalInfo.Type == AnimalType.Cat)
        {
            interaction.ActionForbidden = true;
            interaction.SetInfo("", TranslationKeys.CatsAreNotWashed, Color.red);
            HidePutAnimalTooltip();
            return;
        }

        if (_animalInteraction.AnimalInfo.Type == AnimalType.Puppy || _animalInteraction.AnimalInfo.Type == AnimalType.Kitten)
        {
            interaction.ActionForbidden = true;
            interaction.SetInfo("", TranslationKeys.CleanupWithTissue, Color.red);
            HidePutAnimalTooltip();
            return;
        }

        if (place.TakenByAnimal())
        {
            interaction.ActionForbidden = true;
            interaction.SetInfo("", TranslationKeys.TakenByAnotherAnimal, Color.red);
            HidePutAnimalTooltip();
            return;
        }

        ShowPutAnimalTooltip();

        interaction.ActionForbidden = false;
    }

    private void OnDetectSurgeryTable(SurgeryTable table, Interaction interaction)
    {
        if (table == null)
            return;

        // Follows the same occupied-or-free pattern as the photo table, without a trust check.
        if (table.AnimalOnTable())
        {
            interaction.ActionForbidden = true;
            table.OnEnterNoInteraction();
            HidePutAnimalTooltip();
            return;
        }

        ShowPutAnimalTooltip();

        interaction.ActionForbidden = false;
    }


    public void CheckVehicleFocus()
    {
        if (_vehicleInteraction == null)
            return;

        if (_vehicle == null)
            return;

        // The vehicle is available only when the hologram system allows a drop, the vehicle is
        // enabled, and it accepts this animal.
        bool available = _playerInfo.PlayerHandle.HologramSystem.CanBeDropped(_animalInteraction) && _vehicle.Enabled && _vehicle.IsCorrectAnimal(_animalInteraction);

        // Returns early when the flag already matches, so focus is refreshed only on a change. For
        // example, available true with ActionForbidden false leaves everything as is.
        if (_vehicleInteraction.ActionForbidden == !available)
            return;

        _playerInfo.PlayerHandle.GetPlayerFocus().RefreshFocus();

        _vehicleInteraction.ActionForbidden = !available;
    }

    /// <summary>
    /// Maps a location to its translation key. Any unlisted value returns false with a null key,
    /// and callers then leave the tooltips untouched. None maps to the inappropriate-place message
    /// rather than failing.
    /// </summary>
    private bool GetLocationKey(LocationType location, out string key)
    {
        switch (location)
        {
            case LocationType.CatCage:
                key = TranslationKeys.CatCage;
                break;

            case LocationType.DogCage:
                key = TranslationKeys.DogCage;
                break;

            case LocationType.DogRun:
                key = TranslationKeys.DogYard;
                break;

            case LocationType.CatRun:
                key = TranslationKeys.CatYard;
                break;

            case LocationType.KittyCage:
                key = TranslationKeys.KittensCage;
                break;

            case LocationType.PuppyCage:
                key = TranslationKeys.PuppiesCage;
                break;

            case LocationType.Surgery:
                key = TranslationKeys.PutAnimalOnSurgeryTable;
                break;

            case LocationType.DogsBuilding:
                key = TranslationKeys.DogBuilding;
                break;

            case LocationType.CatsBuilding:
                key = TranslationKeys.CatBuilding;
                break;

            case LocationType.KittyBuilding:
                key = TranslationKeys.KittyBuilding;
                break;

            case LocationType.PuppyBuilding:
                key = TranslationKeys.PuppyBuilding;
                break;

            case LocationType.KittyAndPuppyBuilding:
                key = TranslationKeys.KittyAndPuppyBuilding;
                break;

            case LocationType.Office:
                key = TranslationKeys.Office;
                break;

            case LocationType.WashingModule:
                key = TranslationKeys.PutAnimalInPaddlingPool;
                break;

            case LocationType.None:
                key = TranslationKeys.InnapropriatePlaceForAnimal;
                break;

            case LocationType.PuppyRun:
                key = TranslationKeys.PuppiesYard;
                break;

            case LocationType.KittyRun:
                key = TranslationKeys.KittensYard;
                break;

            default:
                key = null;
                return false;
        }

        return true;
    }

    public bool IsInsideNotAllowedLocationTooltip(LocationType location)
    {
        // Not-allowed variant: the right slot is emptied and the location text is shown in yellow.
        Color color = Color.yellow;

        if (!GetLocationKey(location, out string key))
        {
            return false;
        }

        // new Color() has every channel at zero, alpha included.
        _animalInteraction.TooltipsHandler.ShowInfo(TooltipType.RightAdditional, "", new Color());
        _animalInteraction.TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, key, color);

        return true;
    }

    public bool IsInsideAllowedLocationTooltip(LocationType location)
    {
        // Allowed variant: the right slot shows the PutAnimal prompt and the location text is
        // shown in green.
        Color color = Color.green;

        if (!GetLocationKey(location, out string key))
        {
            return false;
        }

        _animalInteraction.TooltipsHandler.ShowInfo(TooltipType.RightAdditional, TranslationKeys.PutAnimal, new Color());
        _animalInteraction.TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, key, color);

        return true;
    }

    /// <summary>
    /// Only the four cage types are handled; any other location returns false without touching
    /// tooltips. When AbleToPutAnimal returns false, the text switches to the yellow
    /// TakenByAnotherAnimal message, while the right slot still shows PutAnimal. For example, a
    /// DogCage that rejects this animal shows TakenByAnotherAnimal in yellow.
    /// </summary>
    public bool ShowCageTooltip(LocationType location, Cage cage)
    {
        if (cage == null)
        {
            return false;
        }

        string locationKey = "";
        Color color = Color.green;

        switch (location)
        {
            case LocationType.CatCage:
                if (cage == null)
                    break;

                locationKey = TranslationKeys.CatCage;

                if (!cage.AbleToPutAnimal(_animalInteraction.AnimalInfo))
                {
                    color = Color.yellow;
                    locationKey = TranslationKeys.TakenByAnotherAnimal;
                    break;
                }

                break;

            case LocationType.DogCage:
                if (cage == null)
                    break;

                locationKey = TranslationKeys.DogCage;

                if (!cage.AbleToPutAnimal(_animalInteraction.AnimalInfo))
                {
                    color = Color.yellow;
                    locationKey = TranslationKeys.TakenByAnotherAnimal;
                    break;
                }
                break;

            case LocationType.KittyCage:
                if (cage == null)
                    break;

                locationKey = TranslationKeys.KittensCage;

                if (!cage.AbleToPutAnimal(_animalInteraction.AnimalInfo))
                {
                    color = Color.yellow;
                    locationKey = TranslationKeys.TakenByAnotherAnimal;
                    break;
                }

                break;

            case LocationType.PuppyCage:
                if (cage == null)
                    break;

                locationKey = TranslationKeys.PuppiesCage;

                if (!cage.AbleToPutAnimal(_animalInteraction.AnimalInfo))
                {
                    color = Color.yellow;
                    locationKey = TranslationKeys.TakenByAnotherAnimal;
                    break;
                }
                break;

            default:
                return false;
        }

        _animalInteraction.TooltipsHandler.ShowInfo(TooltipType.RightAdditional, TranslationKeys.PutAnimal, new Color());
        _animalInteraction.TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, locationKey, color);

        return true;
    }

    /// <summary>
    /// Chooses fallback text from the player's current location. In the washing building, dogs and
    /// puppies get the paddling pool prompt and other animals the not-washed message. Surgery, the
    /// dog and cat buildings and the office show their text in white. Any other location shows the
    /// inappropriate-place message in yellow, and the right slot is always cleared.
    /// </summary>
    public void SetTooltipByPlayersLocation()
    {
        Color color = Color.white;
        string key;

        switch (_playerInfo.LocationChecker.CurrentLocation)
        {
            case LocationType.WashingBuilding:
                key = _animalInteraction.AnimalInfo.Type == AnimalType.Dog || _animalInteraction.AnimalInfo.Type == AnimalType.Puppy ? TranslationKeys.PutAnimalInPaddlingPool : TranslationKeys.CatsAreNotWashed;
                break;

            case LocationType.Surgery:
                key = TranslationKeys.PutAnimalOnSurgeryTable;
                break;

            case LocationType.DogsBuilding:
                key = TranslationKeys.DogBuilding;
                break;

            case LocationType.CatsBuilding:
                key = TranslationKeys.CatBuilding;
                break;

            case LocationType.Office:
                key = TranslationKeys.Office;
                break;

            default:
                color = Color.yellow;
                key = TranslationKeys.InnapropriatePlaceForAnimal;
                break;
        }

        _animalInteraction.TooltipsHandler.ShowInfo(TooltipType.RightAdditional, "", new Color());
        _animalInteraction.TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, key, color);
    }

    /// <summary>
    /// Writes the PutAnimal key into both slots in white.
    /// </summary>
    private void ShowPutAnimalTooltip()
    {
        _animalInteraction.TooltipsHandler.ShowInfo(TooltipType.RightAdditional, TranslationKeys.PutAnimal, Color.white);
        _animalInteraction.TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, TranslationKeys.PutAnimal, Color.white);
    }

    /// <summary>
    /// Writing empty text is how both slots are hidden; it is public so outside callers can clear
    /// them too.
    /// </summary>
    public void HidePutAnimalTooltip()
    {
        _animalInteraction.TooltipsHandler.ShowInfo(TooltipType.RightAdditional, "", Color.white);
        _animalInteraction.TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, "", Color.white);
    }
}
