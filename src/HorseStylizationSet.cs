/*
 * A station for changing the look of the horse in a linked box. Using it with a horse present
 * opens a UI view: input switches to the UI map, the player and tooltips are locked, the horse's
 * actions are replaced by a pose action, and its current appearance IDs are fetched. ChangeMane
 * and ChangeTail then step through those IDs and apply meshes. The exit input or ExitBoxView
 * closes the view and clears the horse and IDs.
 */
using MainMenuSelection;
using StorageSystem;
using UnityEngine;
using Zenject;

public class HorseStylizationSet : Interactable
{
    [SerializeField] private HorseAppearanceIDs _horseIds;
    [SerializeField] private Cage _horseBox;

    [SerializeField] private GameObject _canvas;

    [SerializeField] private ItemCameraController _cameraController;
    [SerializeField] private GameObject _poseActionObject;

    [SerializeField] private HorseHairMaterialsDatabase _hairDatabase;
    [SerializeField] private HorseEyesMaterialsDatabase _eyesDatabase;
    [SerializeField] private HorseManesDatabase _manesDatabase;
    [SerializeField] private HorseTailsDatabase _tailsDatabase;
    [SerializeField] private HorseBodyMeshesDatabase _bodyDatabase;
    [SerializeField] private HorseBridleAndReinsDatabase _bridleAndReinsDatabase;

    [Inject] private InputData _input;

    /// <summary>
    /// True only while the view is open; it gates the exit check that Update runs every frame.
    /// </summary>
    private bool _isUsed = false;

    private IUsableByAnimal _poseAction;

    private AnimalInfo _thisAnimal;

    private void Update()
    {
        CheckForExitInput();
    }

    protected override void InitializeAtAwake()
    {
        // The pose action is found on a separate object and is queued on the horse when the view
        // opens.
        _poseAction = _poseActionObject.GetComponent<HorsePoseAction>();
        base.InitializeAtAwake();
    }

    public override void Use()
    {
        if (!_horseBox.IsEmpty)
        {
            EnterBoxView();
        }
        else
        {
            _signalBus.Fire<CreateNotificationEvent>( new CreateNotificationEvent() {NotificationKey = TranslationKeys.AppearanceChangeBoxEmptyTooltip});
        }
    }

    /// <summary>
    /// Steps by number and wraps around. With 5 manes, ID 4 plus 1 gives 0, and 0 minus 1 gives -1,
    /// which is reset to 4. Only valid while the view is open, because _horseIds and _thisAnimal
    /// are null otherwise.
    /// </summary>
    public void ChangeMane(int number)
    {
        _horseIds.ManeID = (_horseIds.ManeID + number) % _manesDatabase.Hair.Count;
        if (_horseIds.ManeID < 0)
        {
            _horseIds.ManeID = _manesDatabase.Hair.Count - 1;
        }

        _thisAnimal.HorseAppearance.SetManeMeshFromID(_horseIds.ManeID);
    }

    /// <summary>
    /// Sets the cursor, the tooltip and Clickable to match whether the box holds a horse, before
    /// the base display runs.
    /// </summary>
    public override void ShowInfo()
    {
        
        if(!_horseBox.IsEmpty)
        {
            TooltipsHandler.ShowCursor(CursorType.Brush);
            TooltipsHandler.SetLeftTooltip(TranslationKeys.AppearanceChangeUse);
            Clickable = true;
        }
        else
        {
            TooltipsHandler.SetWarningOnOver(TranslationKeys.AppearanceChangeBoxEmptyTooltip);
            TooltipsHandler.SetCursor(CursorType.NoInteraction);
            Clickable = false; 
        }
       
        
        base.ShowInfo();
    }

    public void ChangeTail(int number)
    {
        _horseIds.TailID = (_horseIds.TailID + number) % _tailsDatabase.Hair.Count;
        if (_horseIds.TailID < 0)
        {
            _horseIds.TailID = _tailsDatabase.Hair.Count - 1;
        }

        if (_horseIds.TailID < 0)
        {
            _horseIds.TailID = _manesDatabase.Hair.Count - 1;
        }

        _thisAnimal.HorseAppearance.SetTailMeshFromID(_horseIds.TailID);
    }

    /// <summary>
    /// Reverses the events fired by EnterBoxView, stops the pose action and drops the stored horse
    /// and IDs.
    /// </summary>
    public void ExitBoxView()
    {
        _isUsed = false;
        _canvas.gameObject.SetActive(false);
        _cameraController.ToggleCameraController(false);
        _signalBus.Fire<ToggleTooltipEvent>(new ToggleTooltipEvent { Enabled = true });
        _signalBus.Fire(new BlockPlayerEvent(false, this, true));
        _signalBus.Fire(new UndoInputActionMapEvent(this));
        _signalBus.Fire<ChangeCursorUIEvent>(new ChangeCursorUIEvent { Cursor = CursorUIType.Hidden });
        _signalBus.Fire<ToggleFocusEvent>(new ToggleFocusEvent { Enable = true });
        _signalBus.Fire<LockToolTipsEvent>(new LockToolTipsEvent { Locked = false });
        _thisAnimal.AnimalAI.StopCurrentAction();
        _horseIds = null;
        _thisAnimal = null;
    }

    private void CheckForExitInput()
    {
        if (!_isUsed)
        {
            return;
        }

        if (!_input.ExitUIPressed)
        {
            return;
        }

        ExitBoxView();
    }

    /// <summary>
    /// The horse must be taken from the box before later steps send it in an event and rebuild its
    /// action queue. The IDs are read last, after the pose action is queued.
    /// </summary>
    private void EnterBoxView()
    {
        
        _canvas.gameObject.SetActive(true);
        _cameraController.ToggleCameraController(true);
        // Only the first assigned animal is styled.
        _thisAnimal = _horseBox.AssignedAnimals[0];
        _isUsed = true;

        _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.UI, this));
        _signalBus.Fire(new BlockPlayerEvent(true, this, true));


        _signalBus.Fire(new ToggleTooltipEvent { Enabled = false });
        _signalBus.Fire<HideAnimalStatusesUIEvent>(new HideAnimalStatusesUIEvent());

        _signalBus.Fire<ChangeCursorEvent>(
            new ChangeCursorEvent { Cursor = CursorType.Hidden });

        _signalBus.Fire<ChangeCursorUIEvent>(new ChangeCursorUIEvent { Cursor = CursorUIType.Normal });
        _signalBus.Fire<LockToolTipsEvent>(new LockToolTipsEvent { Locked = true });
        _signalBus.Fire<ToggleFocusEvent>(new ToggleFocusEvent { Enable = false });

        _signalBus.Fire<ForceStopAnimalInteractionEvent>(
            new ForceStopAnimalInteractionEvent { AnimalInfo = _thisAnimal });

        _thisAnimal.AnimalAI.StopInteraction();
        _thisAnimal.AnimalAI.StopCurrentAction();
        _thisAnimal.AnimalAI.ClearActions();
        _thisAnimal.AnimalAI.AddAction(_poseAction);

        _horseIds = _thisAnimal.HorseAppearance.GetCurrentIDs();
    }
}
