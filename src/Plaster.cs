/*
 * Implements a held plaster that can be stuck onto a cut-out wound of an animal on the surgery
 * module. Update runs only while the plaster is held. Each frame it refreshes the tooltip,
 * re-picks `_focusedWound` and `_cutOutWound`, and in usable mode turns the distance from the
 * aimed point to the wound into a precision percent, which tints the decal from red to green.
 * Entering usable mode swaps the held model for the decal and switches to a close-up camera.
 * Exiting usable mode restores everything and calls TryToStickIt, which replaces this object with
 * a plaster prefab on the wound if precision reached `_availablePrecisionPercent`.
 */
using DG.Tweening;
using Knife.HDRPOutline.Core;
using UnityEngine;
using Zenject;

public class Plaster : Interactable
{
    [Header("Plaster")]
    [SerializeField] GameObject _heldObj;
    [SerializeField] GameObject _plasterProjection;
    /// <summary>
    /// Distance range beyond the margin over which precision falls from 100 to 0, used in
    /// WhileFocusedWound together with `_plasterDistMargin`.
    /// </summary>
    [SerializeField] float _maxPlasterDistToWound = 0.06f;
    /// <summary>
    /// Subtracted from the aim-to-wound distance, so aiming within this distance of the wound
    /// counts as full precision.
    /// </summary>
    [SerializeField] float _plasterDistMargin = 0.02f;
    [SerializeField] float _distCameraToWound = 1f;
    /// <summary>
    /// Minimum `_percent` that TryToStickIt needs before it sticks the plaster.
    /// </summary>
    [SerializeField] float _availablePrecisionPercent = 50f;
    [SerializeField] GameObject _plasterPref;
    [SerializeField] CursorType _plasterCursor = CursorType.Bandaid;

    [Inject] readonly HealingManager _healingManager;


    MoveAutonomously _move;
    Collider _coll;
    AnimalInfo _animal;
    Material _plasterMaterial;
    /// <summary>
    /// Nearest wound in the CutOut state, or null, recomputed by RefreshFocusedWound; only this
    /// wound can be plastered.
    /// </summary>
    Wound _focusedWound;
    /// <summary>
    /// Wound used by IsNearWound and the tooltips; it can be in any state and keeps its last value
    /// until a CutOut wound replaces it.
    /// </summary>
    Wound _cutOutWound;
    /// <summary>
    /// Precision 0–100 from the latest WhileFocusedWound call, read by TryToStickIt when usable
    /// mode ends.
    /// </summary>
    float _percent;
    /// <summary>
    /// Last IsNearWound result, so the player focus is refreshed only when it changes.
    /// </summary>
    bool _closeToTheWound = false;
    /// <summary>
    /// Scale captured at initialization; usable mode multiplies it by the animal's interactable
    /// scale and exit restores it.
    /// </summary>
    Vector3 _startScale;

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();

        _move = GetComponent<MoveAutonomously>();
    }

    protected override void Initialize()
    {
        base.Initialize();

        _coll = GetComponent<Collider>();

        // The decal material is copied into a new instance and assigned back, so the `_BaseColor`
        // changes in WhileFocusedWound affect only this projector's copy and not the shared
        // material.
        var tempMaterial = _plasterProjection.GetComponent<UnityEngine.Rendering.HighDefinition.DecalProjector>().material;
        _plasterMaterial = new Material(tempMaterial.shader);
        _plasterMaterial.CopyPropertiesFromMaterial(tempMaterial);
        _plasterProjection.GetComponent<UnityEngine.Rendering.HighDefinition.DecalProjector>().material = _plasterMaterial;

        _startScale = transform.localScale;
    }

    /// <summary>
    /// Order matters: the tooltip check and wound refresh run before the precision and follow-point
    /// steps, which read `_animal` and `_focusedWound`.
    /// </summary>
    void Update()
    {
        if (_isHeld == false)
            return;

        CheckForChangeTooltip();
        RefreshFocusedWound();

        WhileFocusedAnimal();

        WhileFocus();
    }

    public override void OnPickUp()
    {
        base.OnPickUp();

        if (TooltipsHandler)
            TooltipsHandler.HideAdditionalInfo();
    }

    public override void OnDrop()
    {
        base.OnDrop();

        _coll.enabled = true;

        _healingManager.SetFollowPointForArea(null);
    }

    /// <summary>
    /// Outside usable mode, makes the healing manager follow the focused wound; clears the follow
    /// point when in usable mode or when there is no animal or wound.
    /// </summary>
    void WhileFocus()
    {
        if (_animal == null || _focusedWound == null || InUsableMode)
        {
            _healingManager.SetFollowPointForArea(null);
            return;
        }

        _healingManager.SetFollowPointForArea(_focusedWound.Position);
    }

    void RefreshFocusedWound()
    {
        // Null when the focused interactable is not an AnimalInteraction.
        _animal = (_player.FocusedInteractable() as AnimalInteraction) != null ? (_player.FocusedInteractable() as AnimalInteraction).AnimalInfo : null;

        if (_animal == null)
        {
            _focusedWound = null;
            return;
        }

        // Only a CutOut wound becomes focused. Otherwise `_cutOutWound` keeps any earlier value,
        // or falls back to the nearest Wound-state wound, then to the nearest Plastered one.
        _focusedWound = _animal.Wounds.NearestWound(_player.FocusedPoint(), HealingWoundState.CutOut);
        if (_focusedWound != null)
        {
            _cutOutWound = _focusedWound;
            return;
        }

        if (_cutOutWound != null)
            return;

        _cutOutWound = _animal.Wounds.NearestWound(_player.FocusedPoint(), HealingWoundState.Wound);
        if (_cutOutWound != null)
            return;

        _cutOutWound = _animal.Wounds.NearestWound(_player.FocusedPoint(), HealingWoundState.Plastered);

    }

    void WhileFocusedAnimal()
    {
        if (InUsableMode == false)
            return;

        WhileFocusedWound(_focusedWound);
    }

    void WhileFocusedWound(Wound wound)
    {
        if (wound == null)
        {
            return;
        }

        // Worked example with margin 0.02 and max 0.06, a range of 0.08: a distance of 0.05
        // becomes 0.03, and 0.03/0.08 = 0.375 gives 62.5 percent. Any distance ≤ 0.02 gives 100,
        // and ≥ 0.10 gives 0.
        var _dist = Vector3.Distance(_player.FocusedPoint(), wound.WoundObject.transform.position);
        _dist -= _plasterDistMargin;
        _percent = 100 * (1 - (Mathf.Clamp(_dist, 0, _maxPlasterDistToWound + _plasterDistMargin) / (_maxPlasterDistToWound + _plasterDistMargin)));
        // Hue 0 is red and hue 0.33 is green, so 62.5 percent gives hue ≈ 0.21, between yellow and
        // green.
        _plasterMaterial.SetVector("_BaseColor", Color.HSVToRGB(0.33f * Mathf.Clamp(_percent / 100f, 0, 1), 1, 1));

        _animal.Interaction.TooltipsHandler.SetProgressBar(_percent / 100f, true, true);

        transform.rotation = _focusedWound.WoundObject.transform.rotation;
    }

    /// <summary>
    /// Runs from OnExitUsableMode and needs a focused wound with precision at or above the
    /// threshold. Destroy is deferred to the end of the frame, so the rest of this method still
    /// runs on this object.
    /// </summary>
    private void TryToStickIt()
    {
        if (_focusedWound == null)
            return;

        if (_percent < _availablePrecisionPercent)
            return;

        _signalBus.Fire(new ForceToDropObjectEvent());
        Destroy(gameObject);
        // Spawned at the raycast hit with the wound's rotation and parented beside the wound, then
        // snapped to the wound's exact position below.
        var plaster = Instantiate(_plasterPref, _player.HitPoint().point, _focusedWound.WoundObject.transform.rotation);
        plaster.transform.SetParent(_focusedWound.WoundObject.transform.parent);
        plaster.transform.localScale = Vector3.one * _animal.Interaction.ScaleOfInteractables;
        _animal.Interaction.TooltipsHandler.SetProgressBar(-1, false, true);
        _player.UnpressedToDrop();
        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.StuckBandAid });

        _animal.DiseasesController.ApplyMedicine(Medicine.Plaster);

        plaster.transform.position = _focusedWound.WoundObject.transform.position;

        // The wound receives the spawned plaster; clearing `_focusedWound` stops later steps from
        // reusing it this frame.
        _focusedWound.PlasterStuck(plaster);
        _focusedWound = null;
    }

    /// <summary>
    /// Refreshes the wound first, then needs an animal on the surgery module, a CutOut wound, and
    /// an aim point within 0.2 units of that wound.
    /// </summary>
    bool AbleToEnterUsableMode()
    {
        RefreshFocusedWound();

        if (_animal == null)
            return false;

        if (_animal.Interaction.IsOnModule(ModuleFunctionType.Surgery) == false)
            return false;

        if (_focusedWound == null)
            return false;

        if (Vector3.Distance(_player.FocusedPoint(), _focusedWound.Position.position) > 0.2f)
            return false;

        return true;
    }

    /// <summary>
    /// Same 0.2 radius as AbleToEnterUsableMode, but measured to `_cutOutWound`, so it also holds
    /// for Wound-state and Plastered wounds that drive the tooltips.
    /// </summary>
    bool IsNearWound()
    {
        RefreshFocusedWound();

        if (_cutOutWound == null)
            return false;

        // A wound without a Position cannot be reached; the plaster medicine is applied anyway and
        // the problem is logged, so the treatment does not stall.
        if(_cutOutWound.Position == null)
        {
            if (_animal != null)
                _animal.DiseasesController.ApplyMedicine(Medicine.Plaster);

            Debug.LogException(new System.Exception("There is null in wound, applying medicine to wound to allow player playing along"));
            return false;
        }

        if (Vector3.Distance(_player.FocusedPoint(), _cutOutWound.Position.position) > 0.2f)
            return false;

        return true;
    }

    public override void EnterUsableMode(Interactable other)
    {
        // Checked before the base call, so failing the conditions leaves the plaster in normal
        // held mode.
        if (!AbleToEnterUsableMode())
            return;

        TooltipsHandler.ShowAdditionalInfo();
        _signalBus.Fire<PassTooltipTargetEvent>(new PassTooltipTargetEvent() { TargetByTransform = _focusedWound.WoundObject.transform });

        base.EnterUsableMode(other);
    }

    /// <summary>
    /// Swaps the held model for the decal, moves the view to a temporary camera placed
    /// `_distCameraToWound` from the wound, stops following the hand, blocks pausing and the
    /// player, and scales the plaster to the animal's interactable scale.
    /// </summary>
    protected override void OnEnterUsableMode()
    {
        _plasterProjection.SetActive(true);
        _heldObj.SetActive(false);

        TooltipsHandler.SetAdditionalInfoText("Stick while green");
        TooltipsHandler.ShowAdditionalInfo();

        _healingManager.SetDefaultPosRot(_focusedWound.Position, _distCameraToWound, 13f);
        _healingManager.SwitchToTempCamera();

        UpdatePosAndRot = false;

        _move.StartMovingAutonomously();
        _signalBus.Fire(new ToggleAllowToPauseEvent() { Allow = false });

        TooltipsHandler.HideAdditionalInfo();
        transform.localScale = _startScale * _animal.Interaction.ScaleOfInteractables;

        _animal.Interaction.ChangeToMeshCollider(false);

        base.OnEnterUsableMode();

        _signalBus.Fire(new BlockPlayerEvent(true, this));
    }

    protected override void OnExitUsableMode()
    {
        // TryToStickIt runs after the base exit but before the camera, scale and models are
        // restored, while `_focusedWound` and `_percent` still hold their last usable-mode values.
        base.OnExitUsableMode();
        _animal.Interaction.ChangeToMeshCollider(true);

        TryToStickIt();
        TooltipsHandler.HideAdditionalInfo();
        transform.localScale = _startScale;

        _signalBus.Fire(new BlockPlayerEvent(false, this));
        _healingManager.SetFollowPointForArea(null);

        UpdatePosAndRot = true;
        _move.EndMovingAutonomously();
        _signalBus.Fire(new ToggleAllowToPauseEvent() { Allow = true });

        _healingManager.SwitchToMainCamera();

        _plasterProjection.SetActive(false);
        _heldObj.SetActive(true);
    }

    /// <summary>
    /// Skipped in usable mode; otherwise it refreshes the player focus only when nearness to a
    /// wound changes, not every frame.
    /// </summary>
    void CheckForChangeTooltip()
    {
        if (InUsableMode)
            return;

        bool closeToTheWound = IsNearWound();
        if (_closeToTheWound == closeToTheWound)
            return;

        _player.GetPlayerFocus().RefreshFocus();
        _closeToTheWound = closeToTheWound;
    }

    /// <summary>
    /// For an animal off the surgery module, the action is forbidden with a warning. Otherwise the
    /// tooltip targets the focused wound, or the animal's own target, and the message follows from
    /// nearness and the state of `_cutOutWound`.
    /// </summary>
    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        if (interactable.InteractableType == InteractableTypes.Animal && !(interactable as AnimalInteraction).IsOnModule(ModuleFunctionType.Surgery))
        {
            InteractionOfType(InteractableTypes.Animal).ActionForbidden = true;
            _signalBus.Fire(new SetTooltipEvent(TooltipType.Warning, TranslationKeys.PutAnimalOnSurgeryTable));
            interactable.OnEnterNoInteraction();
        }
        else if (interactable.InteractableType == InteractableTypes.Animal)
        {
            var interactionHandler = interactable.TooltipsHandler;

            if (_focusedWound != null)
                _signalBus.Fire(new PassTooltipTargetEvent() { TargetByTransform = _focusedWound.WoundObject.transform });
            else
                interactionHandler.UseMyTarget();

            if (!(interactable as AnimalInteraction).IsOnModule(ModuleFunctionType.Surgery))
            {
                interactionHandler.ShowInfo(TooltipType.Warning, TranslationKeys.NeedSth, Color.red,
                    new TranslationParameter(TranslationKeys.ItemKey, TranslationKeys.GetItemNameKeyFromID(ItemID.Medical_SurgeryTable)));

                interactionHandler.ShowCursor(CursorType.NoInteraction);
                interactable.OnEnterNoInteraction();
            }
            else if (IsNearWound())
            {
                // CutOut allows sticking, Plastered reports the plaster as already applied, and
                // any other state asks the player to shave first.
                if (_cutOutWound.CurrentState == HealingWoundState.CutOut)
                {
                    interactionHandler.ShowCursor(_plasterCursor);
                    interactionHandler.ShowInfo(TooltipType.Left, TranslationKeys.Hold, default);
                    interactionHandler.ShowInfo(TooltipType.Warning, TranslationKeys.StickPlaster, Color.green);
                    interactable.OnEnterCrossInteraction();
                }
                else if(_cutOutWound.CurrentState == HealingWoundState.Plastered)
                {
                    interactionHandler.ShowCursor(CursorType.NoInteraction);
                    interactionHandler.ShowInfo(TooltipType.Warning, TranslationKeys.SthAlreadyApplied, Color.green, new TranslationParameter(TranslationKeys.ItemKey, TranslationKeys.GetItemNameKeyFromID(ItemID.Medical_Plaster_Bandaid)));
                    interactable.OnEnterNoInteraction();
                }
                else
                {
                    interactionHandler.ShowCursor(CursorType.NoInteraction);
                    interactionHandler.ShowInfo(TooltipType.Warning, TranslationKeys.ShaveFirst, Color.red);
                    interactable.OnEnterNoInteraction();
                }
            }
            else
            {
                // Not within 0.2 units of any wound, so the player is told to find one.
                interactionHandler.ShowCursor(CursorType.Normal);
                interactionHandler.ShowInfo(TooltipType.Warning, TranslationKeys.FindWound, Color.yellow);
                interactable.OnEnterNoInteraction();
            }
        }
        else
        {
            base.ShowInteractInfoWithOtherObject(interactable);
        }
    }

    
}
