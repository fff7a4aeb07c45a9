/*
 * A photo table that holds one animal at _animalPosition and lets the player pose it in a UI mode.
 * Use places the animal the player holds; with empty hands, it enters table mode instead,
 * switching input to UI, blocking the player and turning on the item camera, and ExitTable turns
 * these back. _currAnimal is the shared state: it is set by PutAnimalOnTable or
 * BindAnimalToWashingModule, cleared by unbinding, pickup or leash events, and saved as the
 * animal's key. Loading keeps the key, and LoadManually retries in LoadInfo, in Initialize and on
 * OnAllAnimalsLoaded until the animal exists. Update snaps the animal to the table each frame
 * unless it is being tweened.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class PhotoStation : Interactable, ISaveLoad
{
    [SerializeField] private Transform _animalPosition;
    [SerializeField] private PoseAction _poseAction;
    [SerializeField] private GameObject _canvas;
    [SerializeField] private GameObject _mouthSetting;

    /// <summary>
    /// Turned on by EnterTable and off by ExitTable; its height follows the animal's mouth bone.
    /// </summary>
    [SerializeField] private ItemCameraController _cameraController;
    [SerializeField] private AnimalDecoration _animalDecoration;

    [SerializeField] private AudioSource _audioSource;

    [SerializeField] private AnimalPhotoUI _animalPhotoUI;

    [Inject] private readonly AudioClipDataBase _audioDataBase;
    [Inject] private readonly MyAnimalsDataBase _animalsDataBase;

    private AnimalInteraction _currAnimal;
    private Furniture _furniture;


    /// <summary>
    /// The animal key from the last load; empty means nothing to restore. It is never cleared, but
    /// LoadManually stops once an animal is on the table.
    /// </summary>
    private string _loadedAnimalsKey = "";

    public AnimalInteraction CurrAnimal => _currAnimal;
    public Transform AnimalPosition => _animalPosition;

    protected override void OnEnable()
    {
        base.OnEnable();

        _signalBus.Subscribe<AnimalPickedUpEvent>(OnAnimalPickUp);
        _signalBus.Subscribe<AnimalBoundToLeashEvent>(AnimalBoundToLeash);

        // A load can arrive before the animals database holds the animal; this event retries the
        // placement.
        _signalBus.Subscribe<OnAllAnimalsLoaded>(LoadManually);

        // Cached here because PutAnimalOnTable, the unbind paths and BindAnimalToWashingModule all
        // lock or unlock dragging through it.
        _furniture = GetComponent<Furniture>();
    }

    protected override void OnDisable()
    {
        _signalBus.Unsubscribe<AnimalPickedUpEvent>(OnAnimalPickUp);
        _signalBus.Unsubscribe<AnimalBoundToLeashEvent>(AnimalBoundToLeash);

        _signalBus.Unsubscribe<OnAllAnimalsLoaded>(LoadManually);

        base.OnDisable();
    }

    protected override void Initialize()
    {
        base.Initialize();

        // Whichever of LoadInfo, Initialize and OnAllAnimalsLoaded first finds both the key and
        // the animal places it; later calls stop at the CurrAnimal check.
        LoadManually();

        TooltipsHandler.SetLeftTooltip(TranslationKeys.ClickToSetup);
        _audioSource.clip = _audioDataBase.GetClip(SoundID.Photo_Pose_Switch);

        _canvas.SetActive(false);
    }

    private void Update()
    {
        // Runs every frame, so an animal that is not being tweened cannot drift off the table.
        RefreshAnimalPosition();
    }

    public override void Use()
    {
        // The as cast yields null for empty hands or a non-animal item, and both cases lead to
        // table mode.
        var animal = _player.HeldInteractable() as AnimalInteraction;
        if (animal == null)
        {
            EnterTable();
            return;
        }

        PutAnimalOnTable(animal);
    }

    public void NextClip()
    {
        // Without an animal, pose switching does nothing and no sound plays.
        if (!CurrAnimal)
            return;

        _poseAction.NextPose();
        _audioSource.Play();
        // Decorations are synced one frame later, after the pose change has had a frame to take
        // effect.
        StartCoroutine(SyncDecorationsAfterFrame());
    }

    public void PrevClip()
    {
        if (!CurrAnimal)
            return;

        _poseAction.PrevPose();
        _audioSource.Play();
        StartCoroutine(SyncDecorationsAfterFrame());
    }

    private IEnumerator SyncDecorationsAfterFrame()
    {
        // Waits one frame before syncing.
        yield return null;
        _animalDecoration.SyncAllDecoration();
    }

    private void EnterTable()
    {
        TooltipsHandler.HideInfo();

        if (_animalPhotoUI != null)
        {
            // The UI gets null animal info when the table is empty.
            _animalPhotoUI.Initialize(_currAnimal != null ? _currAnimal.AnimalInfo : null, _poseAction);
        }

        _cameraController.ToggleCameraController(true);
        // The camera height is taken from the world Y of the animal's Mouth bone, but only when an
        // animal is present.
        if (CurrAnimal)
            _cameraController.SetHeight(_currAnimal.AnimalInfo.Bones.GetCharacteristicBoneTransform(CharacteristicBoneName.Mouth).position
                .y);
        _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.UI, this));
        _signalBus.Fire(new BlockPlayerEvent(true, this, true));
        _signalBus.Fire(new ToggleTooltipEvent() {Enabled = false});
        _signalBus.Fire<HideAnimalStatusesUIEvent>();

        _signalBus.Fire(new ChangeCursorEvent() {Cursor = CursorType.Hidden});
        _signalBus.Fire(new ChangeCursorUIEvent() {Cursor = CursorUIType.Normal});

        _signalBus.Fire(new LockToolTipsEvent() {Locked = true});
        _signalBus.Fire<ToggleFocusEvent>(new ToggleFocusEvent()
        {
            Enable = false
        });

        if (CurrAnimal == null)
            return;

        // The mouth setting is shown only for dogs; with an empty table it keeps its previous
        // state.
        _mouthSetting.SetActive(CurrAnimal.AnimalInfo.Type == AnimalType.Dog);
        return;
    }

    public void ExitTable()
    {
        // Turns back what EnterTable changed: hides the canvas, turns off the camera, restores
        // tooltips, input, the player, focus, and hides the UI cursor.
        _canvas.gameObject.SetActive(false);

        _cameraController.ToggleCameraController(false);
        _signalBus.Fire(new ToggleTooltipEvent() {Enabled = true});
        _signalBus.Fire(new BlockPlayerEvent(false, this, true));
        _signalBus.Fire(new UndoInputActionMapEvent(this));

        _signalBus.Fire(new ChangeCursorUIEvent() {Cursor = CursorUIType.Hidden});

        _signalBus.Fire<ToggleFocusEvent>(new ToggleFocusEvent()
        {
            Enable = true
        });
    }

    private void PutAnimalOnTable(AnimalInteraction animal)
    {
        // Only one animal at a time; a second one is ignored without feedback, as is a null or
        // destroyed animal.
        if (CurrAnimal)
            return;

        if (!animal)
            return;

        _currAnimal = animal;

        // When the animal has a raise action, its DoNotEnableAgent flag is set and Raising is
        // cleared before placing.
        var grubAction = CurrAnimal.GetRaiseAction();

        if (grubAction)
        {
            grubAction.DoNotEnableAgent = true;
            grubAction.Raising = false;
        }

        // A 0.5 second rotation tween; while it runs, RefreshAnimalPosition leaves the animal's
        // transform alone.
        CurrAnimal.transform.DORotateQuaternion(_animalPosition.rotation, 0.5f);
        CurrAnimal.SetDropPoint(_animalPosition.position);
        CurrAnimal.SetAnimationType(AnimationType.PutOffTheDogOnTheTable);
        CurrAnimal.PutOnModule(ModuleFunctionType.PhotoTable);
        _animalDecoration.SetCurrentAnimal(_currAnimal.AnimalInfo);
        animal.AnimalInfo.AnimalBehaviourController.ToggleAgent(false);

        _signalBus.Fire<AddAnimalActionEvent>(new AddAnimalActionEvent()
        {
            Action = _poseAction,
            AnimalInfo = CurrAnimal.AnimalInfo
        });

        // Forces the player to drop the animal after the table has taken it over.
        _signalBus.Fire<ForceToDropObjectEvent>();

        _signalBus.Fire<PassActionEvent>(new PassActionEvent()
        {
            Action = PlayerAction.AnimalOnPhotoTable,
            Caller = CurrAnimal.gameObject
        });

        // The table cannot be dragged while occupied; every path that clears the animal turns
        // dragging back on.
        _furniture.Draggable = false;
    }

    public void BindAnimalToWashingModule(AnimalInteraction animal)
    {
        // Same takeover as PutAnimalOnTable but without the occupancy check, rotation tween, drop
        // point, animation, raise action changes and forced drop.
        _currAnimal = animal;
        CurrAnimal.PutOnModule(ModuleFunctionType.PhotoTable);
        _animalDecoration.SetCurrentAnimal(_currAnimal.AnimalInfo);
        animal.AnimalInfo.AnimalBehaviourController.ToggleAgent(false);

        _signalBus.Fire<AddAnimalActionEvent>(new AddAnimalActionEvent()
        {
            Action = _poseAction,
            AnimalInfo = CurrAnimal.AnimalInfo
        });

        _signalBus.Fire<PassActionEvent>(new PassActionEvent()
        {
            Action = PlayerAction.AnimalOnPhotoTable,
            Caller = CurrAnimal.gameObject
        });

        _furniture.Draggable = false;
    }

    private void AnimalBoundToLeash(AnimalBoundToLeashEvent myEvent)
    {
        if (myEvent.AnimalInfo == null) return;
        // An event for another animal is ignored; with an empty table, Unbind returns at once.
        if (CurrAnimal != null && myEvent.AnimalInfo != CurrAnimal.AnimalInfo) return;

        UnbindAnimalFromPhotoTable();
    }

    public void UnbindAnimalFromPhotoTable()
    {
        if (_currAnimal == null)
            return;

        // Decorations are removed before the animal is taken off the module.
        if (_animalDecoration)
            _animalDecoration.RemoveAllDecoration();

        CurrAnimal.TakeOffFromModule();
        _animalDecoration.SetCurrentAnimal(null);


        _signalBus.Fire<PassActionEvent>(new PassActionEvent()
        {
            Action = PlayerAction.RemoveAnimalFromPhotoTable
        });
        // Turns the animal's agent back on through an event, which the pickup path does not fire.
        _signalBus.Fire(new ToggleAnimalAgentEvent()
        {
            AnimalInfo = CurrAnimal.AnimalInfo,
            Toggle = true
        });

        _furniture.Draggable = true;
        _currAnimal = null;
    }

    private void OnAnimalPickUp(AnimalPickedUpEvent animal)
    {
        // With an empty table this matches only when the picked animal's Interaction is null as
        // well.
        if (animal.AnimalInfo.Interaction != CurrAnimal)
            return;

        if (_animalDecoration)
            _animalDecoration.RemoveAllDecoration();

        CurrAnimal.TakeOffFromModule();
        // Clearing _currAnimal before SetCurrentAnimal(null) is harmless here, because the local
        // reference is not used again.
        _currAnimal = null;
        _animalDecoration.SetCurrentAnimal(null);

        _signalBus.Fire<PassActionEvent>(new PassActionEvent()
        {
            Action = PlayerAction.RemoveAnimalFromPhotoTable
        });

        _furniture.Draggable = true;
    }

    public SaveLoadInfo PassSaveInfo()
    {
        SaveLoadInfo info = new SaveLoadInfo();

        // An empty table saves a fresh info object with String_1 left at its default.
        if (CurrAnimal == null)
            return info;

        info.String_1 = CurrAnimal.AnimalInfo.Key;

        return info;
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _loadedAnimalsKey = saveLoadInfo.String_1;

        LoadManually();
    }

    public void LoadManually()
    {
        // An empty key means no saved animal.
        if (_loadedAnimalsKey == "")
            return;

        if (CurrAnimal != null)
            return;

        var animal = _animalsDataBase.GetAnimalByKey(_loadedAnimalsKey);
        if (animal == null)
            return;

        PutAnimalOnTable(animal.Interaction);
    }

    public void RefreshAnimalPosition()
    {
        if (CurrAnimal == null)
            return;

        // DOTween shortcut tweens use the transform as their target, so the rotation tween from
        // PutAnimalOnTable pauses the snapping.
        if (DOTween.IsTweening(CurrAnimal.transform))
            return;

        CurrAnimal.transform.position = _animalPosition.position;
        CurrAnimal.transform.rotation = _animalPosition.rotation;
    }

    /// <summary>
    /// True while any animal is held on the table.
    /// </summary>
    public bool AnimalOnPhotoTable()
    {
        return CurrAnimal != null;
    }
}
