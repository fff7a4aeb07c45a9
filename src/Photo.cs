/*
 * A photo item that shows a texture looked up by key, can be zoomed toward the view while held,
 * and can be handed to a scanner or posted to a mailbox. SetPhotoKey turns a key into PhotoInfo,
 * copies its texture onto the renderer and sets the tooltip text; LoadInfo restores the saved key
 * and resolves it shortly after through SetPhoto. Use turns on _zoomed, and Update, only while the
 * photo is held, drives Zooming to slide its held position between _defaultPos and _zoomIn.
 * AbleToDrop reports false while zoomed, and OnNotAbleToDrop then clears the zoom and restores
 * tooltips. A skin disease record set from outside is what the mailbox path sends before the photo
 * flies into the mailbox and is destroyed.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class Photo : Interactable, ISaveLoad
{
    [Inject] private PhotosDatabase _photosDatabase;

    /// <summary>
    /// Fully zoomed held position; Zooming lerps from _defaultPos toward this value.
    /// </summary>
    [SerializeField] private Vector3 _zoomIn = Vector3.zero;
    [SerializeField] private Renderer _renderer;

    /// <summary>
    /// When false, Use returns at once, so the photo can never enter zoom.
    /// </summary>
    [SerializeField] private bool _canZoom = true;

    /// <summary>
    /// Stays empty until SetPhotoKey finds a match or LoadInfo writes it; it is the only value
    /// PassSaveInfo saves.
    /// </summary>
    private string _photoKey = "";

    /// <summary>
    /// A copy made by Instantiate, so setting it on the material leaves the database texture
    /// untouched.
    /// </summary>
    private Texture _localTexture;

    private bool _zoomed;
    /// <summary>
    /// Zoom progress from 0 (at _defaultPos) to 1 (at _zoomIn), used as the lerp factor.
    /// </summary>
    private float _moving;

    private Vector3 _defaultPos;

    private PhotoInfo photoInfo;

    /// <summary>
    /// Null until SetDetectedSkinDisease runs; while null, the mailbox refuses the photo with a
    /// notification.
    /// </summary>
    private DetectedSkinDisease _detectedSkinDisease;

    public PhotoInfo PhotoInfo => photoInfo;

    class DetectedSkinDisease
    {
        public string Name;

        public AnimalType animalType;
        public List<Diseases> DiseasesDetected;

        public SamplerType SamplerType;
    }

    protected override void Initialize()
    {
        base.Initialize();

        // The rest position captured here is the zoom start point and is restored by OnDrop.
        _defaultPos = StaticLocalPosition;

        transform.DOScale(Vector3.one, 0.5f);
    }

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();

        // Subscribed at awake and released in OnDestroy, so the photo answers key queries for its
        // whole lifetime.
        _signalBus.Subscribe<AskIfPhotoExistOnSceneEvent>(CheckIfPhotoIsMine);
    }

    private void OnDestroy()
    {
        _signalBus.Unsubscribe<AskIfPhotoExistOnSceneEvent>(CheckIfPhotoIsMine);
    }

    private void Update()
    {
        // Zoom progress only advances while held; a dropped photo keeps the position OnDrop set.
        if (!_isHeld)
            return;

        Zooming();
    }

    private void CheckIfPhotoIsMine(AskIfPhotoExistOnSceneEvent myEvent)
    {
        // Photos with no resolved info never answer, and neither do photos whose Key differs from
        // the one asked about.
        if (photoInfo == null)
            return;

        if (photoInfo.Key != myEvent.PhotoKey)
            return;

        myEvent.InvokeIfYes();
    }

    public void SetDetectedSkinDisease(string animalName, AnimalType animalType)
    {
        // Each call replaces any earlier record; the list always holds Skin only, and the sampler
        // type is always Photo.
        _detectedSkinDisease = new DetectedSkinDisease
            {
                Name = animalName,
                animalType = animalType,
                SamplerType = SamplerType.Photo,
                DiseasesDetected = new List<Diseases>()
            };
        _detectedSkinDisease.DiseasesDetected.Add(Diseases.Skin);
    }

    public void SetPhotoKey(string key)
    {
        // photoInfo is overwritten before the null check, so an unknown key leaves it null while
        // _photoKey and the texture keep their previous values.
        photoInfo = _photosDatabase.GetPhotoByKey(key);
        if (photoInfo == null)
            return;

        _photoKey = key;

        _localTexture = Instantiate(photoInfo.photo);

        // White base colour keeps the texture from being tinted.
        _renderer.material.SetColor("_BaseColor", Color.white);
        _renderer.material.SetTexture("_BaseColorMap", _localTexture);

        // Animal is tested as a Unity object, so a missing or destroyed animal counts as not
        // detected.
        if (!photoInfo.Animal)
        {
            TooltipsHandler.SetAdditionalInfoText(TranslationKeys.AnimalNotDetected);
            return;
        }

        TooltipsHandler.SetAdditionalInfoText(TranslationKeys.GetAnimalTypeTranslation(photoInfo.Animal.Type) + ": " + photoInfo.Animal.Name);
    }

    private void SetPhoto()
    {
        // Wraps SetPhotoKey with no arguments so LoadInfo can schedule it by name with Invoke.
        SetPhotoKey(_photoKey);
    }

    public override void Use()
    {
        if (!_canZoom)
            return;

        if (_zoomed)
            return;

        _signalBus.Fire(new ToggleTutorialArrowTransparencyEvent() {Transparent = true});

        // Zooming in blocks storing the photo in equipment and locks the tooltips; OnNotAbleToDrop
        // and OnDrop undo this.
        TooltipsHandler.ItemInfo.CanBeStoredInEquipment = false;

        _zoomed = true;
        MoveSmooth = false;

        // Smooth moving is turned off and the hold position refreshed, so the new zoom position is
        // applied at once.
        _signalBus.Fire<RefreshHoldPositionEvent>();

        TooltipsHandler.HideInfo();
        TooltipsHandler.ShowInfo(TooltipType.LeftAdditional, "");
        TooltipsHandler.ShowInfo(TooltipType.RightAdditional, TranslationKeys.ZoomOut);

        _signalBus.Fire(new LockToolTipsEvent() {Locked = true});
    }

    public override void TryToInteractWith(Interactable otherInteractable)
    {
        // Recorded for every target; only LateUse reads it, as the mailbox flight destination.
        _desiredPos = otherInteractable.transform;
        // A busy scanner falls through to the base behaviour; a free one gets the photo after an
        // instant forced drop, and the photo stops being pickable.
        if (otherInteractable.InteractableType == InteractableTypes.Scanner && !otherInteractable.InUse)
        {
            var scanner = otherInteractable.GetComponent<Scanner>();
            _signalBus.Fire(new ForceToDropObjectEvent() {InstantDrop = true});

            scanner.StartScan(this);
            Pickable = false;
            return;
        }

        if (otherInteractable.InteractableType == InteractableTypes.MailBox)
        {
            if (_detectedSkinDisease == null)
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.NothingToShowTheVet));
                return;
            }

            _signalBus.Fire(new ForceToDropObjectEvent());
            // The health test send and the flight start a short moment after the forced drop.
            Invoke(nameof(LateUse), 0.01f);

            _player.UnpressedToDrop();
            Pickable = false;
            return;
        }

        base.TryToInteractWith(otherInteractable);
    }

    Transform _desiredPos;

    void LateUse()
    {
        // Sends the stored record as a health test; this relies on the null check made before
        // scheduling.
        _signalBus.Fire(new SendHealthTestEvent()
        {
            animalType = _detectedSkinDisease.animalType,
            AnimalName = _detectedSkinDisease.Name,
            ToCheckDiseases = _detectedSkinDisease.DiseasesDetected,
            SamplerType = _detectedSkinDisease.SamplerType
        });

        gameObject.transform.DOMove(_desiredPos.position, 0.5f);
        // Move and rotation both last 0.5 seconds; the photo is destroyed when the rotation
        // completes.
        gameObject.transform.DORotateQuaternion(Quaternion.Euler(0f, 0f, 90f), 0.5f).OnComplete(() => Destroy(gameObject));
    }

    public override void OnPickUp()
    {
        base.OnPickUp();

        TooltipsHandler.ShowInfo(TooltipType.LeftAdditional, TranslationKeys.ZoomIn);
    }

    public override void OnDrop()
    {
        base.OnDrop();

        TooltipsHandler.ItemInfo.CanBeStoredInEquipment = true;

        _zoomed = false;
        // _zoomed was just set false, so MoveSmooth always ends up true here.
        MoveSmooth = !_zoomed;
        StaticLocalPosition = _defaultPos;

        TooltipsHandler.ShowInfo(TooltipType.LeftAdditional, "");
    }

    private void Zooming()
    {
        // Four units of progress per second: at 60 fps a frame adds about 0.067, so a full zoom
        // takes about a quarter second.
        var speed = Time.deltaTime * 4f * (_zoomed ? 1 : -1);
        // Progress stays strictly inside 0..1; a step that would leave it snaps to the end for the
        // current state, e.g. 0.95 + 0.067 becomes 1 while zoomed.
        if (_moving + speed < 1 && _moving + speed > 0)
            _moving += speed;
        else _moving = _zoomed ? 1 : 0;
        StaticLocalPosition = Vector3.Lerp(_defaultPos, _zoomIn, _moving);
    }

    public override bool AbleToDrop()
    {
        return !_zoomed;
    }

    /// <summary>
    /// Leaves _moving as it is, so while the photo is still held, Zooming slides it back to
    /// _defaultPos.
    /// </summary>
    public override void OnNotAbleToDrop()
    {
        TooltipsHandler.ItemInfo.CanBeStoredInEquipment = true;
        _signalBus.Fire(new ToggleTutorialArrowTransparencyEvent() {Transparent = false});

        _zoomed = false;
        MoveSmooth = true;
        _signalBus.Fire<RefreshHoldPositionEvent>();
        _signalBus.Fire(new LockToolTipsEvent() {Locked = false});


        TooltipsHandler.ShowInfo(TooltipType.LeftAdditional, TranslationKeys.ZoomIn);
        TooltipsHandler.ShowInfo(TooltipType.RightAdditional, TranslationKeys.HoldToDrop);

        base.OnNotAbleToDrop();
    }

    public string GetPhotoKey() => _photoKey;

    public SaveLoadInfo PassSaveInfo()
    {
        var saveInfo = new SaveLoadInfo();
        saveInfo.String_1 = _photoKey;

        return saveInfo;
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        // The collider is re-enabled, then the key is resolved 0.1 seconds later through SetPhoto.
        GetComponent<BoxCollider>().enabled = true;
        _photoKey = saveLoadInfo.String_1;

        Invoke(nameof(SetPhoto), 0.1f);
    }

    public override bool FocusingInteractiveObject()
    {
        // While zoomed, the photo takes no focus and shows no info tooltips.
        if (_zoomed)
            return false;

        return base.FocusingInteractiveObject();
    }

    public override void ShowInfo()
    {
        if (_zoomed)
            return;

        base.ShowInfo();
    }

    public override void OnExitFocusWithOther(Interactable interactable)
    {
        // This text uses a literal string and the raw animal type instead of the translation keys
        // used in SetPhotoKey.
        if (photoInfo == null || !photoInfo.Animal)
            TooltipsHandler.SetAdditionalInfoText("Animal not detected.");
        else TooltipsHandler.SetAdditionalInfoText(photoInfo.Animal.Type + ": " + photoInfo.Animal.Name);

        TooltipsHandler.ShowAdditionalInfo();

        TooltipsHandler.ShowInfo(TooltipType.LeftAdditional, TranslationKeys.ZoomIn);
        TooltipsHandler.ShowInfo(TooltipType.RightAdditional, TranslationKeys.HoldToDrop);

        base.OnExitFocusWithOther(interactable);
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        if (_zoomed)
            return;


        // Marks the scanner interaction as forbidden while that scanner is in use, matching the
        // InUse check in TryToInteractWith.
        if (interactable.InteractableType == InteractableTypes.Scanner && TryGetInteractionType(interactable.InteractableType, out var interaction))
            interaction.ActionForbidden = interactable.InUse;

        base.ShowInteractInfoWithOtherObject(interactable);
    }
}
