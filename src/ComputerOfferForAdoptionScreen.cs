/*
 * Shows the adoption-ad form for one adopted animal and posts it to the humans database. An animal
 * arrives through PassSelectedAdoptedAnimalToOfferForAdoptionScreenEvent, and SetData uses it to
 * fill the labels and description. The player can then rename the animal, write a custom history,
 * and pick a photo from the gallery, whose SendSelectedPhotoEvent reply CheckCorrectImage handles
 * once. PutUpAnAd needs a photo, because the post button stays disabled until a sprite exists, and
 * it rejects animals already listed or in the middle of an adoption. _adoptedAnimal, _photo and
 * _sprite hold the form's state, and Clear resets all three.
 */
using Code.States;
using DG.Tweening;
using I2.Loc;
using System;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

using StarterAssets;

public class ComputerOfferForAdoptionScreen : MonoBehaviour
{
    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly HumansDatabase _ads;

    [Inject]
    private readonly AdoptionManager _adoption;

    [SerializeField]
    private TextMeshProUGUI _type;

    [SerializeField]
    private TextMeshProUGUI _name;

    [SerializeField]
    private TextMeshProUGUI _condition;

    [SerializeField]
    private TextMeshProUGUI _character;

    [SerializeField]
    private Localize _description;

    [SerializeField]
    private TextMeshProUGUI _descriptionInput;

    [SerializeField]
    private LocalizationParamsManager _descriptionParams;

    [SerializeField]
    private TextMeshProUGUI _uploadPhotoButtonText;

    [SerializeField]
    private Image _image;

    [SerializeField]
    private Button _postButton;

    [SerializeField]
    private AppWindow _gallery;

    [SerializeField]
    private AppWindow _offerForAddoption;

    [SerializeField]
    private AppWindow _adoptedListScreen;

    [SerializeField]
    private SetPetNamePanel _setPetHistoryPanel;

    [SerializeField]
    private SetPetNamePanel _setPetNamePanel;

    private AdoptedAnimalInfo _adoptedAnimal;

    private Sprite _sprite;

    private PhotoInfo _photo;

    private void OnEnable()
    {
        // The selection event is received only while the screen is enabled. The list-update event
        // subscribed in Start stays subscribed until destruction, including while the screen is
        // hidden.
        _signalBus.Subscribe<PassSelectedAdoptedAnimalToOfferForAdoptionScreenEvent>(SetData);
        // _photo is kept across disable, so returning to the screen keeps the Change photo label
        // when a photo was already chosen.
        _uploadPhotoButtonText.text = _photo == null ? TranslationKeys.Translate(TranslationKeys.Upload) : TranslationKeys.Translate(TranslationKeys.ChangePhoto);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassSelectedAdoptedAnimalToOfferForAdoptionScreenEvent>(SetData);
    }

    private void Start()
    {
        _signalBus.Subscribe<UpdateListsOfAdoptedAnimalsEvent>(CheckForSelectedAnimal);
    }

    private void OnDestroy()
    {
        // TryUnsubscribe tolerates a missing subscription, for example when Start never ran.
        _signalBus.TryUnsubscribe<UpdateListsOfAdoptedAnimalsEvent>(CheckForSelectedAnimal);
    }

    private void Update()
    {
        CheckImage();
    }

    private void CheckImage()
    {
        // This is polled every frame, so posting is possible only after CheckCorrectImage has
        // created a sprite. After Clear destroys the sprite, Unity's null check treats it as null
        // and the button is disabled again.
        _postButton.interactable = _sprite != null;
    }

    private void CheckForSelectedAnimal()
    {
        // Runs on every list update, and hides the form window when there is no animal or the
        // animal has no AnimalInfo.
        if (_adoptedAnimal == null || _adoptedAnimal.AnimalInfo == null)
            _offerForAddoption.Hide();
    }

    private void SetData(PassSelectedAdoptedAnimalToOfferForAdoptionScreenEvent animal)
    {
        // Clear runs first so the fields and photo of a previously shown animal do not carry over.
        // It also nulls _adoptedAnimal, which is set again on the next line.
        Clear();
        _offerForAddoption.Show();
        _adoptedAnimal = animal.Animal;
        // The type label uses the key "Other/Animal/" plus the enum name, so a Dog type gives
        // "Other/Animal/Dog".
        _type.text = TranslationKeys.Translate("Other/Animal/" + _adoptedAnimal.AnimalInfo.Type.ToString());
        _name.text = TranslationKeys.Translate(_adoptedAnimal.AnimalInfo.Name);

        // The description's localized template receives the translated name and type as
        // parameters, and the final argument asks for the text to be localized again after the
        // value is set.
        _descriptionParams.SetParameterValue(TranslationKeys.AnimalNameKey, TranslationKeys.Translate(_adoptedAnimal.AnimalInfo.Name), true);
        _descriptionParams.SetParameterValue(TranslationKeys.AnimalTypeKey, TranslationKeys.Translate("Other/Animal/" + _adoptedAnimal.AnimalInfo.Type.ToString()), true);

        UpdateHistory();
    }

    public void PutUpAnAd()
    {
        if (_adoptedAnimal == null)
            return;

        // Both duplicate checks report the same AnimalAlreadyAdded message. The first checks the
        // ads database and the second checks adoptions in progress.
        if (_ads.CheckIfAnimalIsAdded(_adoptedAnimal))
        {
            _signalBus.Fire<SendComputerMessageEvent>(new SendComputerMessageEvent() { Message = TranslationKeys.AnimalAlreadyAdded });
            return;
        }

        if (_adoption.CheckIfAnimalisDuringAdoption(_adoptedAnimal.AnimalInfo))
        {
            _signalBus.Fire<SendComputerMessageEvent>(new SendComputerMessageEvent() { Message = TranslationKeys.AnimalAlreadyAdded });
            return;
        }

        // The ad stores the animal, its attractiveness score, its current history (custom text or
        // a term) and the chosen photo.
        _ads.AddAnimal(_adoptedAnimal, CalculateAttractiveness(_adoptedAnimal.AnimalInfo), _adoptedAnimal.AnimalInfo.AdoptionHistory, _photo);
        // The form is cleared before the list screen is shown. The update signal fired below
        // reaches this screen's own CheckForSelectedAnimal, which then finds no animal and hides
        // the form again.
        Clear();
        _adoptedListScreen.Show();
        _offerForAddoption.Hide();

        _signalBus.Fire<PassActionEvent>(new PassActionEvent() { Action = PlayerAction.PuttingUpForAdoption });
        _signalBus.Fire<UpdateListsOfAdoptedAnimalsEvent>(new UpdateListsOfAdoptedAnimalsEvent());
        _signalBus.Fire<SendComputerMessageEvent>(new SendComputerMessageEvent() { Message = TranslationKeys.ThanksForAd });
    }

    public void Clear()
    {
        _name.text = _type.text = _condition.text = _character.text = "";
        _image.sprite = null;
        // Releases the sprite created in CheckCorrectImage. The photo texture it was built from is
        // not destroyed here.
        Destroy(_sprite);
        _adoptedAnimal = null;
        _photo = null;
        // _photo was just set to null, so this line always resets the label to Upload.
        _uploadPhotoButtonText.text = _photo == null ? TranslationKeys.Translate(TranslationKeys.Upload) : TranslationKeys.Translate(TranslationKeys.ChangePhoto);
    }

    public void UploadImage()
    {
        // Removing any earlier subscription first keeps the handler registered exactly once if
        // upload is pressed again before a photo comes back.
        _signalBus.TryUnsubscribe<SendSelectedPhotoEvent>(CheckCorrectImage);
        _signalBus.Subscribe<SendSelectedPhotoEvent>(CheckCorrectImage);
        // Tells the photo list that a screen is waiting for an image, which makes it swap its back
        // button for a cancel button.
        _signalBus.Fire<WaitingForImageComputerEvent>(new WaitingForImageComputerEvent() { IsWaiting = true });
        _offerForAddoption.Hide();
        _gallery.Show();
    }

    public void ChangeNameButton()
    {
        if (_setPetNamePanel == null)
            return;

        if (_adoptedAnimal == null)
            return;

        // The panel's event is cleared before this handler is added, so an earlier listener does
        // not also receive the new name.
        _setPetNamePanel.OnNameChangeApplied.RemoveAllListeners();
        _setPetNamePanel.OnNameChangeApplied.AddListener(ApplyNameChange);
        _setPetNamePanel.SetDefault(_adoptedAnimal.AnimalInfo.Name);
        _setPetNamePanel.Show();
    }

    public void ApplyNameChange(string newName)
    {
        if (_adoptedAnimal == null)
            return;

        // Renames the AnimalInfo object itself, so the change shows wherever that object is
        // referenced. The label shows the raw text without translation.
        _adoptedAnimal.AnimalInfo.Name = newName;
        _name.text = newName;
    }

    public void ChangeHistoryButton()
    {
        if (_setPetHistoryPanel == null)
            return;

        if (_adoptedAnimal == null)
            return;

        _setPetHistoryPanel.OnNameChangeApplied.RemoveAllListeners();
        _setPetHistoryPanel.OnNameChangeApplied.AddListener(ApplyHistoryChange);

        // Without a custom history, AdoptionHistory holds a localization term (see UpdateHistory),
        // so the editor starts empty instead of showing that term.
        if (_adoptedAnimal.AnimalInfo.HasCustomPlayersHistory)
            _setPetHistoryPanel.SetDefault(_adoptedAnimal.AnimalInfo.AdoptionHistory);
        else
            _setPetHistoryPanel.SetDefault("");

        _setPetHistoryPanel.Show();
    }

    public void ApplyHistoryChange(string newHistory)
    {
        if (_adoptedAnimal == null)
            return;

        // This method never clears the flag, so later views keep showing the player's text instead
        // of the localized term.
        _adoptedAnimal.AnimalInfo.HasCustomPlayersHistory = true;
        _adoptedAnimal.AnimalInfo.AdoptionHistory = newHistory;

        UpdateHistory();
    }

    private void UpdateHistory()
    {
        // Requires a non-null _adoptedAnimal, and both callers set or check it first. With custom
        // text the Localize component is disabled and the raw text is written to
        // _descriptionInput. Otherwise Localize is re-enabled and given the history as its term.
        if (_adoptedAnimal.AnimalInfo.HasCustomPlayersHistory)
        {
            _description.enabled = false;
            _descriptionInput.text = _adoptedAnimal.AnimalInfo.AdoptionHistory;
        }
        else
        {
            _description.enabled = true;
            _description.SetTerm(_adoptedAnimal.AnimalInfo.AdoptionHistory);
        }
    }

    private void CheckCorrectImage(SendSelectedPhotoEvent value)
    {
        // Unsubscribing immediately makes each UploadImage request one-shot, so only the first
        // photo reply is handled.
        _signalBus.Unsubscribe<SendSelectedPhotoEvent>(CheckCorrectImage);

        _offerForAddoption.Show();

        // A null photo comes from the photo list's CancelSend, so the form simply returns to view.
        if (value.Photo == null)
            return;

        // Photos with no animal, or with a different animal from the one being offered, are
        // rejected with an error message.
        if (!value.Photo.Animal)
        {
            _signalBus.Fire<SendComputerMessageEvent>(new SendComputerMessageEvent() { ItsError = true, Message = TranslationKeys.IncorrectPhoto });
            return;
        }

        if (value.Photo.Animal != _adoptedAnimal.AnimalInfo)
        {
            _signalBus.Fire<SendComputerMessageEvent>(new SendComputerMessageEvent() { ItsError = true, Message = TranslationKeys.IncorrectPhoto });
            return;
        }

        _photo = value.Photo;
        _uploadPhotoButtonText.text = _photo == null ? TranslationKeys.Translate(TranslationKeys.Upload) : TranslationKeys.Translate(TranslationKeys.ChangePhoto);
        // Wraps the whole photo texture in a sprite with a centred pivot and 100 pixels per unit.
        // This is the sprite that Clear destroys and that enables the post button.
        _image.sprite = _sprite = Sprite.Create(value.Photo.photo, new Rect(0.0f, 0.0f, value.Photo.photo.width, value.Photo.photo.height), new Vector2(0.5f, 0.5f), 100.0f);
    }

    private int CalculateAttractiveness(AnimalInfo pet)
    {
        // The four internal stats are averaged with integer division, which truncates: 80 + 60 +
        // 70 + 55 = 265, and 265 / 4 gives 66.
        return (int)(pet.InternalState.Health + pet.InternalState.Hunger + pet.InternalState.Hygiene + pet.InternalState.Thirst) / 4;
    }
}
