/*
 * Turns the player's interaction input into using, picking up, holding and dropping objects, and
 * runs the usable mode that focuses the camera on one target. Each frame Update reads input,
 * routes it to use, pick-up or drop handlers, moves a freshly picked item toward the hold point,
 * and tracks an animal's ellipse in usable mode. Drops are either immediate or a DOTween jump to a
 * hologram-projected pose, and both end in Dropped, which restores physics and clears save blocks.
 * The handlers share _heldInteractable and a set of flags (_pickingUp, _projecting, _readyToDrop)
 * whose order of changes decides what a button press does. Other systems reach it through
 * SignalBus events that are subscribed while the component is enabled.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

public class PlayerHandle : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of both the rotate and jump tweens of a projected drop; the drop sound is
    /// scheduled 0.1 s before it ends, so .4 plays the sound at 0.3 s.
    /// </summary>
    [SerializeField]
    private float
        _droppingTime =
            .4f; //this is the timer for the placing animation - remember to update it every time the animation is changed
    /// <summary>
    /// Scales Time.smoothDeltaTime when advancing the 0..1 pick-up progress; at .2 the item needs
    /// about 1 / .2 = 5 seconds of game time to reach the hold point.
    /// </summary>
    [SerializeField]
    private float
        _pickingUpSpeed = .2f;

    /// <summary>
    /// Set by EnterUsableMode and cleared by ExitUsableMode; while true, the per-frame input check
    /// only asks the held item or the patted animal whether to leave the mode.
    /// </summary>
    [HideInInspector]
    public bool UsableMode;

    /// <summary>
    /// Detached from the player in Start; it is shown in usable mode only when the player's hands
    /// are empty.
    /// </summary>
    [SerializeField]
    private GameObject
        _hand;


    /// <summary>
    /// Start replaces any assigned value with a new collider on its own GameObject; it stays
    /// disabled except while a projected drop reserves the landing space.
    /// </summary>
    [SerializeField]
    private BoxCollider
        _droppingItemColl; //collider used when dropping an item, used to limit the space in which they will land and making sure they are in the correct y pos

    [Inject]
    public readonly HologramSystem HologramSystem;
    [Inject]
    private readonly SignalBus _signalBus;
    [Inject]
    private readonly PlayerFocus _playerFocus;
    [Inject]
    private readonly PlayerInfo _playerInfo;
    [Inject]
    private readonly HoldPosition _holdPoint;
    [Inject]
    private readonly InputData _input;
    [Inject]
    private readonly GameTimeController _gameTimeController;
    [Inject]
    private readonly Equipment _equipment;
    [Inject]
    private readonly GameplaySettings _gamePlaySetting;
    [Inject]
    private readonly GameSetting _gameSetting;
    [Inject]
    private readonly Logger _logger;


    /// <summary>
    /// Fallback target for the usable-mode exit check when nothing is held.
    /// </summary>
    public AnimalInteraction PattingAnimal;

    /// <summary>
    /// Created in Start, sent as the focus point in EnterUsableModeEvent and tweened toward the
    /// focused target or the closest ellipse point.
    /// </summary>
    private Transform _usableModeCenter;

    /// <summary>
    /// Blocks CkeckForInteractionKey after its usable-mode branch; usable mode sets it on entry and
    /// clears it on exit.
    /// </summary>
    private bool _interactionsLocked;
    /// <summary>
    /// Arms a drop for the next secondary release; a release while unarmed only arms it, so the
    /// release that ends a pick-up press does not drop the item.
    /// </summary>
    private bool _readyToDrop;
    /// <summary>
    /// True from the secondary press that starts a hologram projection until the release that
    /// finishes it; while set, neither use nor pick-up is tried.
    /// </summary>
    private bool _projecting;
    /// <summary>
    /// True while the picked item is being interpolated toward the hold point by PickingUp.
    /// </summary>
    private bool _pickingUp;
    /// <summary>
    /// One-shot flag that makes the next PickingUp call snap the item to the hold pose.
    /// </summary>
    private bool _pickUpInstant;

    /// <summary>
    /// The item in the player's hands; null means empty hands, which is the whole test in
    /// IsHolding.
    /// </summary>
    private Interactable _heldInteractable;

    /// <summary>
    /// Pose captured at pick-up, used as the fixed start of the position Lerp and rotation Slerp.
    /// </summary>
    private Vector3 _startPickingPos = Vector3.zero;
    private Quaternion _startPickingRot = Quaternion.identity;
    /// <summary>
    /// Pick-up progress, reset to 0 on pick-up and used directly as the interpolation parameter.
    /// </summary>
    private float _pickingUpTimer;

    /// <summary>
    /// Scratch value written by SetFinalRot and returned by GetFinalRotation.
    /// </summary>
    private Quaternion _finalRotation;

    /// <summary>
    /// Item whose drop is in progress; it is used to finish its tween if it is picked up again and
    /// to release the reserved collider when its drop ends.
    /// </summary>
    private Interactable _droppingInteractable;
    /// <summary>
    /// Lock state saved by each ToggleInteractions call, so RestorePreviousInteractionLockState can
    /// go back one step.
    /// </summary>
    private bool _previousLockedInteractionState;

    /// <summary>
    /// Optional component on the same GameObject; null when absent, in which case animals get a
    /// plain DOMove instead.
    /// </summary>
    private EllipseCalculator _ellipseCalculator;
    /// <summary>
    /// True only after an animal's ellipse was activated on entering usable mode; LookAtEllipse
    /// follows it every frame.
    /// </summary>
    private bool _lookAtEllipse;

    public bool LockedInteractions => _interactionsLocked;
    public bool Projecting => _projecting;
    public bool PickingItemUp => _pickingUp;
    public PlayerInfo Info => _playerInfo;

    /// <summary>
    /// Order matters: a pick-up started by input this frame resets the timer, which then advances
    /// once before PickingUp moves the item for the first time.
    /// </summary>
    private void Update()
    {
        CkeckForInteractionKey();
        TakingItemTimer();
        PickingUp();
        LookAtEllipse();
    }

    /// <summary>
    /// Every subscription here is mirrored in OnDisable, so none of these handlers runs while the
    /// component is disabled.
    /// </summary>
    private void OnEnable()
    {
        _signalBus.Subscribe<ForceToPickUpObjectEvent>(PickUp);
        _signalBus.Subscribe<ForceToDropObjectEvent>(DropObject);
        _signalBus.Subscribe<ToggleInteractionEvent>(ToggleInteractions);
        _signalBus.Subscribe<RestorePreviousInteractionLockStateEvent>(RestorePreviousInteractionLockState);
        _signalBus.Subscribe<ObjectHiddenInEQ>(HideObjectInEQ);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<ForceToPickUpObjectEvent>(PickUp);
        _signalBus.Unsubscribe<ForceToDropObjectEvent>(DropObject);
        _signalBus.Unsubscribe<ToggleInteractionEvent>(ToggleInteractions);
        _signalBus.Unsubscribe<RestorePreviousInteractionLockStateEvent>(RestorePreviousInteractionLockState);
        _signalBus.Unsubscribe<ObjectHiddenInEQ>(HideObjectInEQ);
    }

    private void Start()
    {
        // Unparenting keeps the hand's world pose from following the player's transform.
        _hand.transform.parent = null;
        _usableModeCenter = new GameObject("Usable Mode Transform").transform;

        var coll = new GameObject("Dropping item collider");
        _droppingItemColl = coll.AddComponent<BoxCollider>();

        _droppingItemColl.enabled = false;

        // Leaves _ellipseCalculator null when the component is missing; usable mode checks for
        // that.
        TryGetComponent(out _ellipseCalculator);
    }

    private void CheckForExittingUsableMode()
    {
        // Unity's bool conversion makes a null or destroyed held item fall back to PattingAnimal.
        var interactable = _heldInteractable ? _heldInteractable : PattingAnimal;
        if (interactable == null) return;
        interactable.CheckForExittingUsableMode();
    }

    /// <summary>
    /// Checks run in priority order: stopped time does nothing, usable mode only checks for exit,
    /// and disabled movement or locked interactions ignore input. A primary press tries use first,
    /// then pick-up. A secondary press tries pick-up or stacking, then starts drop projection. A
    /// secondary release completes the drop. Both buttons can be handled in one frame when the
    /// primary press returns nothing.
    /// </summary>
    private void CkeckForInteractionKey()
    {
        if (_gameTimeController.TimeIsStopped()) return;
        if (UsableMode)
        {
            CheckForExittingUsableMode();
            return;
        }

        if (!Info.PlayerMovement.Enabled) return;

        if (_interactionsLocked) return;

        var focused = _playerFocus.FocusedInteractable();
        if (_input.InteractionPressed)
        {
            if (TryInteract(focused))
            {
                // A successful use disarms the drop, so a secondary release that follows does not
                // drop the held item.
                _readyToDrop = false;
                return;
            }

            if (ClickedPickupButton(focused)) return;
        }

        if (_input.InteractionSecondaryPressed)
        {
            if (ClickedPickupButton(focused)) return;
            ClickedDropButton(focused);
        }

        if (_input.InteractionSecondaryReleased) ReleasedDropButton();
    }

    /// <summary>
    /// Returns false to let the caller try a pick-up instead. With empty hands it uses the focused
    /// object only if it is Clickable. While holding, it first lets the held item act on an
    /// interactive object it is aimed at, and otherwise uses the held item itself when
    /// UsableWhileHolding allows it.
    /// </summary>
    private bool TryInteract(Interactable focused)
    {
        if (_projecting) return false;
        if (!IsHolding())
        {
            if (!focused) return false;
            if (!focused.Clickable) return false;
            LogPlayerAction(focused, "INTERACTED WITH");
            focused.Use();
            return true;
        }

        if (_heldInteractable.FocusingInteractiveObject())
        {
            _heldInteractable.TryToInteractWith(_playerFocus.FocusedInteractable());
            return true;
        }

        if (_heldInteractable.UsableWhileHolding)
        {
            LogPlayerAction(_heldInteractable, "is INTERACTED WITH while beeing held");
            _heldInteractable.Use();
            _playerFocus.RefreshFocus();
            return true;
        }

        return false;
    }

    /// <summary>
    /// While holding, a press counts only if the focused item can stack into the equipment slot;
    /// that case is handed to the equipment through EquipToProperSlotEvent. With empty hands, any
    /// focused object is passed to PickUp, re-read from _playerFocus.
    /// </summary>
    private bool ClickedPickupButton(Interactable focused)
    {
        if (_projecting) return false;
        if (IsHolding() && _equipment.AbleToStackWithSlot(focused))
        {
            _readyToDrop = false;
            _signalBus.Fire(new EquipToProperSlotEvent {Interactable = focused});
            return true;
        }

        if (focused != null && !IsHolding())
        {
            PickUp(_playerFocus.FocusedInteractable());
            return true;
        }

        return false;
    }

    /// <summary>
    /// _readyToDrop becomes true exactly when something is held, so a press with empty hands
    /// disarms it. The method returns true while holding even when AbleToDrop fails; no projection
    /// starts then, and the release path reports the refusal through OnNotAbleToDrop.
    /// </summary>
    private bool ClickedDropButton(Interactable focused)
    {
        _readyToDrop = _heldInteractable != null;
        if (IsHolding() && _readyToDrop)
        {
            _playerFocus.RefreshFocus();
            if (_heldInteractable.AbleToDrop())
            {
                HologramSystem.StartDropping(_heldInteractable);
                _heldInteractable.StartProjecting();
                _projecting = true;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Releases the drop armed by ClickedDropButton or PressedToDrop. With a valid hologram the
    /// item is placed at the projected pose. If the hologram reports CantPlace, or there is no
    /// usable projection, it falls back to a plain drop, which is refused for AlwaysKinematic items
    /// except animals.
    /// </summary>
    private void ReleasedDropButton()
    {
        if (!IsHolding()) return;
        if (!_readyToDrop)
        {
            _readyToDrop = true;
        }
        else
        {
            if (_heldInteractable.AbleToDrop())
            {
                var projected = false;
                // Kept in a local because TryToDropObject clears _heldInteractable, yet
                // EndProjecting must still reach the item.
                var projectingInteractable = _heldInteractable;
                if (HologramSystem.CanProject() && HologramSystem.CanBePlaced())
                {
                    if (HologramSystem.CantPlace == false)
                    {
                        TryToDropObject(HologramSystem.GetProjectsTransform());
                        _readyToDrop = false;
                        projected = true;
                    }
                    else if (!_heldInteractable.AlwaysKinematic)
                    {
                        TryToDropObject();
                        _readyToDrop = false;
                        projected = true;
                    }
                }
                else
                {
                    if (!_heldInteractable.AlwaysKinematic || _heldInteractable.InteractableType == InteractableTypes.Animal)
                    {
                        TryToDropObject();
                        _readyToDrop = false;
                        projected = true;
                    }
                }

                // projected means a drop was attempted, not that it succeeded; projection and the
                // hologram are ended in every case.
                projectingInteractable.EndProjecting(projected);
                _projecting = false;
                HologramSystem.EndDropping();
            }
            else
            {
                if (_heldInteractable == null) return;

                _projecting = false;
                _heldInteractable.OnNotAbleToDrop();
                _playerFocus.RefreshFocus();
            }
        }
    }

    /// <summary>
    /// Smooth false turns into forced, which bypasses AbleToPickup and snaps the item to the hold
    /// pose. PressedToDrop then arms the next secondary release to drop it.
    /// </summary>
    public void PickUp(ForceToPickUpObjectEvent pickUpEvent)
    {
        PickUp(pickUpEvent.Object, !pickUpEvent.Smooth);
        _pickingUpTimer = 0;
        PressedToDrop();
    }

    /// <summary>
    /// A null item is ignored, and a refused pick-up fires FailedPickingUp and disarms dropping
    /// unless forced. With equpied false the method only reports the action and asks the equipment
    /// to take the item via EquipToProperSlotEvent, then returns. Only with equpied true does it
    /// put the item in hand, record its start pose and begin the pick-up interpolation.
    /// </summary>
    public void PickUp(Interactable interactable, bool forced = false, bool equpied = false)
    {
        if (interactable == null) return;
        if (!interactable.AbleToPickup() && !forced)
        {
            interactable.FailedPickingUp();
            UnpressedToDrop();
            return;
        }

        Rigidbody rb;
        if (!equpied)
        {
            var itemInfo = interactable.gameObject.GetComponent<ItemInfo>();
            _signalBus.Fire(new PassActionEvent
            {
                Caller = gameObject,
                Id = itemInfo ? itemInfo.ID : ItemID.UNASSIGNED,
                Action = PlayerAction.PickUp,
                ItemType = itemInfo ? itemInfo.Type : ItemType.None
            });

            _signalBus.Fire(new EquipToProperSlotEvent
                {Interactable = interactable, ChangeToEquipedItem = true});
            return;
        }
        else
        {
            _signalBus.Fire(new PassActionEvent
            {
                Action = PlayerAction.EquipItem,
                Id = interactable.GetItemID()
            });

            // Falls back to the default pick-up sound when the item's sound is the enum's default
            // value.
            if (interactable.PickUpSound != default(SoundID))
                _signalBus.Fire(new PlayPickUpEvent {SoundID = interactable.PickUpSound});
            else
                _signalBus.Fire(new PlayPickUpEvent {SoundID = SoundID.Default_PickUp});
        }

        // If the item is still flying from its own drop, its tween is completed first so the
        // pick-up starts from the tween's end pose.
        if (_droppingInteractable == interactable) interactable.transform.DOKill(true);

        _pickingUpTimer = 0;
        _heldInteractable = interactable;
        _playerFocus.RefreshFocus();
        _startPickingPos = interactable.transform.position;
        _startPickingRot = interactable.transform.rotation;
        _heldInteractable.OnPickUp();
        _pickingUp = true;
        _holdPoint.PickingUp(_heldInteractable);
        LogPlayerAction(_heldInteractable, "PICKED UP");
        _signalBus.Fire(new PassActionEvent
        {
            Action = PlayerAction.PickUp
        });
        // Forced pick-ups skip the animation: the next PickingUp call snaps the item to the hold
        // pose.
        _pickUpInstant = forced;
        _heldInteractable.SetHeldLayer();

        // Kinematic so physics does not fight the per-frame position writes; Dropped restores it.
        rb = _heldInteractable.transform.GetComponent<Rigidbody>();
        if (rb != null) rb.isKinematic = true;
    }

    public void PlayInteractionSound(SoundID sound)
    {
        _signalBus.Fire(new PlayInteractionSoundEvent {SoundID = sound});
    }

    /// <summary>
    /// The item's RotationOffset is applied in the local frame of the camera or the player. For
    /// example, player yaw 30 with offset (0, 90, 0) gives a final yaw of 120. A null item leaves
    /// the previous value.
    /// </summary>
    private void SetFinalRot(Interactable interactable)
    {
        if (!interactable) return;
        if (interactable.AdjustStaticPositionToCamera)
            _finalRotation = Info.CinemachineVirtualCamera.transform.rotation *
                             Quaternion.Euler(interactable.RotationOffset);
        else
            _finalRotation = transform.rotation * Quaternion.Euler(interactable.RotationOffset);
    }

    /// <summary>
    /// While the pick-up animation runs, saving is blocked for PickUp, plus HoldingAnimal for
    /// animals, and the events fire only when the block is not already locked. The hold position is
    /// re-read each frame, so the item follows a moving player. At timer 0.5 it sits halfway
    /// between its start pose and the hand.
    /// </summary>
    private void PickingUp()
    {
        if (_gameTimeController.TimeIsStopped()) return;
        if (!_pickingUp) return;
        if (!_heldInteractable) return;

        if (!_gamePlaySetting.BlockedSave.Locked)
        {
            _signalBus.Fire(new ToggleBlockSaveGameEvent {Lock = true, Reason = BlockSavingReason.PickUp});
            if (_heldInteractable.InteractableType == InteractableTypes.Animal)
                _signalBus.Fire(new ToggleBlockSaveGameEvent
                    {Lock = true, Reason = BlockSavingReason.HoldingAnimal});
        }

        var holdPosition = _holdPoint.GetHandPosition();

        if (_pickUpInstant)
        {
            _pickUpInstant = false;
            _heldInteractable.transform.transform.position = holdPosition;
            _heldInteractable.transform.transform.rotation = GetFinalRotation(_heldInteractable);
        }

        // Once progress reaches 1 the item is handed over to the hold point. Only the PickUp save
        // block is lifted, so HoldingAnimal remains until Dropped.
        if (_pickingUpTimer >= 1)
        {
            _holdPoint.PickedUp();
            _pickingUp = false;

            _gamePlaySetting.BlockedSave.RemoveAllReasonOfType(BlockSavingReason.PickUp);

            return;
        }

        _heldInteractable.transform.transform.rotation =
            Quaternion.Slerp(_startPickingRot, GetFinalRotation(_heldInteractable), _pickingUpTimer);
        _heldInteractable.transform.transform.position = Vector3.Lerp(_startPickingPos, holdPosition, _pickingUpTimer);
    }

    /// <summary>
    /// Runs every frame whether or not a pick-up is in progress. It stops once the timer passes 1,
    /// so the value rests just above 1 until PickUp resets it.
    /// </summary>
    private void TakingItemTimer()
    {
        if (_pickingUpTimer <= 1) _pickingUpTimer += Time.smoothDeltaTime * _pickingUpSpeed;
    }

    /// <summary>
    /// Returns true when nothing is held, since there is nothing to drop. When AbleToDrop fails and
    /// the check is not skipped, focus detection is reset and false is returned with the item still
    /// held.
    /// </summary>
    public bool TryToDropObject(PosAndRot projectionTransform = null, bool muteDropSound = false, bool instant = false,
        bool skipCheckingConditions = false)
    {
        if (!_heldInteractable) return true;
        if (!skipCheckingConditions && !_heldInteractable.AbleToDrop())
        {
            _playerFocus.ResetDetectionSettings();
            _playerFocus.RefreshFocus();
            return false;
        }

        return DropObject(projectionTransform, muteDropSound, instant);
    }

    /// <summary>
    /// The event carries no projection, so forced drops always take the plain, non-tweened path.
    /// </summary>
    private void DropObject(ForceToDropObjectEvent myEvent)
    {
        DropObject(null, myEvent.NuteDropSound, myEvent.InstantDrop, myEvent.SkipOnDrop);
    }

    /// <summary>
    /// Returns false only when a plain drop finds no room, leaving the item held. Either way the
    /// hand is cleared, the hold point and equipment are notified, and a Drop action is reported.
    /// The actual physics restore happens in Dropped, either immediately or when the jump tween
    /// completes.
    /// </summary>
    private bool DropObject(PosAndRot projectionTransform = null, bool muteDropSound = false, bool instant = false,
        bool skipOnDrop = false)
    {
        if (_heldInteractable == null) return true;
        _droppingInteractable = _heldInteractable;

        // && binds tighter than ||, so the plain path is taken with no projection, or when instant
        // without skipOnDrop. A projection with both instant and skipOnDrop set still tweens.
        if (projectionTransform == null || instant && !skipOnDrop)
        {
            // Instant drops skip the room check; so do items without a PlaceCollider.
            if (!instant && _heldInteractable.PlaceCollider != null && !HologramSystem.CanBeDropped(_heldInteractable))
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.NoPlaceToDropObject));
                return false;
            }

            _pickingUp = false;
            HologramSystem.EndDropping();
            Dropped(_droppingInteractable);
        }
        else
        {
            // Saving stays blocked until Dropped runs from the tween's completion callback.
            _signalBus.Fire(new ToggleBlockSaveGameEvent {Lock = true, Reason = BlockSavingReason.Dropping});
            _pickingUp = false;
            var dist = Vector3.Distance(transform.position, projectionTransform.pos);

            // Reserves the landing space with the helper collider for the tween's duration; it is
            // released in Dropped.
            OccupyPlaceByObject(projectionTransform.pos, projectionTransform.rot, _heldInteractable.PlaceCollider);


            // Captured because _heldInteractable is cleared below, long before the tween
            // completes.
            var lastObject = _heldInteractable;

            TryInjectHungObjectToBuilding(lastObject);

            _heldInteractable.transform.DORotateQuaternion(projectionTransform.rot, _droppingTime);
            // Arc height is 0.15 × distance, so a target 2 units away peaks at 0.3; items that
            // align to surface normals slide in with no arc.
            _heldInteractable.transform.DOJump(projectionTransform.pos,
                    _heldInteractable.RotateToNormal ? 0 : .15f * dist, 1, _droppingTime)
                .OnComplete(() => { Dropped(lastObject); });
        }

        if (!muteDropSound)
        {
            // The sound is delayed by _droppingTime - 0.1 on both drop paths, even when the item
            // lands instantly.
            if (_heldInteractable.DropSound != default(SoundID))
                StartCoroutine(PlaySound(_droppingTime - .1f, _heldInteractable.DropSound));
            else
                StartCoroutine(PlaySound(_droppingTime - .1f, SoundID.Default_Drop));
        }

        _playerFocus.ResetDetectionSettings();

        // Focus is only refreshed when the dropped item is what the player is looking at.
        if (FocusedInteractable() == _heldInteractable)
            _playerFocus.RefreshFocus();

        _holdPoint.Dropped();

        // skipOnDrop suppresses the item's own OnDrop callback, while everything else still runs.
        if (!skipOnDrop)
            _heldInteractable.OnDrop();

        var itemInfo = _heldInteractable.gameObject.GetComponent<ItemInfo>();
        _signalBus.Fire(new PassActionEvent
        {
            Caller = gameObject,
            Id = itemInfo ? itemInfo.ID : ItemID.UNASSIGNED,
            Action = PlayerAction.Drop,
            ItemType = itemInfo ? itemInfo.Type : ItemType.None,
        });

        LogPlayerAction(_heldInteractable, "DROPPED");
        _heldInteractable = null;
        _signalBus.Fire(new DisposeHeldObjectFromEquipment());

        return true;
    }

    //Hide object without psos and roations values
    private void HideObjectInEQ(ObjectHiddenInEQ myEvent)
    {
        if (_heldInteractable != myEvent.Interactable) return;
        myEvent.Interactable.DOKill();
        _pickingUpTimer = 0;
        _pickingUp = false;
        _readyToDrop = false;

        _gamePlaySetting.BlockedSave.RemoveAllReasonOfType(BlockSavingReason.PickUp);

        _heldInteractable.ObjectHiddenToEQ();
        _heldInteractable.HideInfo();
        _logger.Log(LogType.Log,
                "Player Handle",
                this,
                $"Object {_heldInteractable.GetItemID()} HIDDEN in EQ");
        _playerFocus.ResetDetectionSettings();
        _playerFocus.RefreshFocus();
        _holdPoint.Dropped();
        _heldInteractable = null;
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the delay stretches if the time scale changes.
    /// </summary>
    private IEnumerator PlaySound(float time, SoundID id)
    {
        yield return new WaitForSeconds(time);
        _signalBus.Fire(new PlayDropEvent {SoundID = id});
    }

    /// <summary>
    /// Called directly for plain drops and from the jump tween's OnComplete for projected ones. The
    /// reserved collider is freed only when the item is still the current dropping one. All three
    /// save-block reasons are removed even for a null item. Rigidbodies get gravity back with zero
    /// velocity, but animals and AlwaysKinematic items stay kinematic.
    /// </summary>
    private void Dropped(Interactable interactable, bool muteDropSound = false)
    {
        if (interactable == _droppingInteractable)
            FinishOccupyingPlace();

        _gamePlaySetting.BlockedSave.RemoveAllReasonOfType(BlockSavingReason.PickUp);
        _gamePlaySetting.BlockedSave.RemoveAllReasonOfType(BlockSavingReason.Dropping);
        _gamePlaySetting.BlockedSave.RemoveAllReasonOfType(BlockSavingReason.HoldingAnimal);

        if (interactable == null)
            return;

        var rb = interactable.Rb;
        if (rb != null)
        {
            rb.useGravity = true;
            rb.velocity = Vector3.zero;
            rb.isKinematic = interactable.InteractableType == InteractableTypes.Animal ||
                             interactable.AlwaysKinematic;
        }

        interactable.ResetLayerToDefault();
        interactable.RefreshLocation();
        interactable.AfterDrop();

        // Compared again because a newer drop may have replaced _droppingInteractable before an
        // older tween finished.
        if (interactable == _droppingInteractable)
            _droppingInteractable = null;
    }

    /// <summary>
    /// Applies only to items that align to surface normals and can be projected, and only when the
    /// hologram has a last focused object to attach to.
    /// </summary>
    private void TryInjectHungObjectToBuilding(Interactable interactable)
    {
        if (interactable == null) return;
        if (interactable.RotateToNormal == false) return;
        if (interactable.AbleToProject == false) return;
        if (HologramSystem.LastFocusedGameObject == null) return;
        interactable.TryToInjectToBuilding(HologramSystem.LastFocusedGameObject);
    }

    /// <summary>
    /// Expects a non-null collider. Its size and center are copied unchanged, so they become local
    /// values of the helper collider placed at the target pose.
    /// </summary>
    private void OccupyPlaceByObject(Vector3 pos, Quaternion rotation, BoxCollider coll)
    {
        _droppingItemColl.enabled = true;
        _droppingItemColl.gameObject.transform.position = pos;
        _droppingItemColl.gameObject.transform.rotation = rotation;
        _droppingItemColl.size = coll.size;
        _droppingItemColl.center = coll.center;
    }

    private void FinishOccupyingPlace()
    {
        _droppingItemColl.enabled = false;
    }

    /// <summary>
    /// Does nothing without a focused object. The center starts at the current focus point and the
    /// event's minimum distance is the held item's LimitDistToTarget, or .7 with empty hands.
    /// Interactions are locked so the normal input path stops, and UsableMode is set last.
    /// </summary>
    public void EnterUsableMode()
    {
        if (!FocusedInteractable()) return;

        _usableModeCenter.position = _playerFocus.FocusPoint().position;

        _signalBus.Fire(new EnterUsableModeEvent
        {
            FocusPoint = _usableModeCenter,
            MinDist = _heldInteractable ? _heldInteractable.LimitDistToTarget : .7f
        });

        StriveFollowPointForCenter();

        _hand.SetActive(!_heldInteractable);
        _playerFocus.EnterUsableMode();

        LogPlayerUsableModeState(FocusedInteractable(), _heldInteractable, UsableModeState.Entered);

        LockInteractions();

        UsableMode = true;

        // Animals are followed on an ellipse around their bounds when an EllipseCalculator exists,
        // otherwise the center tweens to the focus point over 2 s. Projectable items with a
        // PlaceCollider target that collider's center, and everything else targets the object's
        // position.
        void StriveFollowPointForCenter()
        {
            if (FocusedInteractable().InteractableType == InteractableTypes.Animal)
            {
                var animalInteraction = FocusedInteractable() as AnimalInteraction;

                if (animalInteraction == null) return;

                if (_ellipseCalculator != null)
                {
                    // Halving the bounds gives the ellipse radii; a box of size (2, 1, 4) yields
                    // (1, 0.5, 2).
                    _ellipseCalculator.Activate(GetTransformOfAnimalBounds(animalInteraction.AnimalInfo),
                        GetAnimalBounds(animalInteraction.AnimalInfo) * 0.5f);

                    // Set only when the calculator reports itself active, so LookAtEllipse never
                    // runs against an inactive one.
                    if (!_lookAtEllipse && _ellipseCalculator.IsEllipseCalculatorActive())
                        _lookAtEllipse = true;
                }
                else
                {
                    _usableModeCenter.DOMove(FocusedPoint(), 2);
                }

                return;
            }

            if (FocusedInteractable().AbleToProject && FocusedInteractable().PlaceCollider != null)
            {
                // PlaceCollider.center is a local offset, so it is converted to a world position
                // before being used as the move target.
                _usableModeCenter.DOMove(
                    FocusedInteractable().PlaceCollider.transform.TransformPoint(FocusedInteractable().PlaceCollider.center), 2);
                return;
            }

            _usableModeCenter.DOMove(FocusedInteractable().transform.position, 2);
        }
    }


    /// <summary>
    /// Prefers a BoxCollider's size on the bounds object, then the bounds' own Size property.
    /// Without AnimalInfo or bounds it returns Vector3.one, which becomes radii of 0.5.
    /// </summary>
    private Vector3 GetAnimalBounds(AnimalInfo animalInfo)
    {
        if (animalInfo == null)
            return Vector3.one;

        if (animalInfo.AnimalBounds != null)
        {
            if (!animalInfo.AnimalBounds.TryGetComponent(out BoxCollider bounds))
                return animalInfo.AnimalBounds.Size;
            return bounds.size;
        }

        return Vector3.one;
    }

    /// <summary>
    /// Falls back to the animal's own transform when no bounds object is set, and returns null
    /// without AnimalInfo.
    /// </summary>
    private Transform GetTransformOfAnimalBounds(AnimalInfo animalInfo)
    {
        if (animalInfo == null)
            return null;

        return animalInfo.AnimalBounds != null ? animalInfo.AnimalBounds.transform : animalInfo.transform;
    }

    /// <summary>
    /// Logging happens before the state changes, so the message still shows the current focus.
    /// Interactions are unlocked unconditionally, whatever their lock state was before the mode was
    /// entered.
    /// </summary>
    public void ExitUsableMode()
    {
        if (DOTween.IsTweening(_usableModeCenter)) DOTween.Kill(_usableModeCenter);
        LogPlayerUsableModeState(FocusedInteractable(), _heldInteractable, UsableModeState.Exited);

        if (_lookAtEllipse)
        {
            _ellipseCalculator.Deactivate();
            _lookAtEllipse = false;
        }

        _hand.SetActive(false);
        _signalBus.Fire(new ExitUsableModeEvent());
        _playerFocus.ExitUsableMode();

        UnlockInteractions();

        UsableMode = false;

        _playerFocus.RefreshFocus();
    }

    /// <summary>
    /// True once the player is farther than dist from target.
    /// </summary>
    public bool AbleToExitUsableModeWithDist(float dist, Transform target)
    {
        return Vector3.Distance(transform.position, target.position) > dist;
    }

    /// <summary>
    /// In toggle mode any primary or secondary press exits. In hold mode only releasing the primary
    /// button exits.
    /// </summary>
    public bool AbleToExitUsableModeUsingMouse()
    {
        if (_gameSetting.CurrentSetting.InteractionOnToggle)
        {
            if (_input.InteractionPressed) return true;
            if (_input.InteractionSecondaryPressed) return true;
        }
        else
        {
            if (_input.InteractionReleased) return true;
        }

        return false;
    }

    private enum UsableModeState
    {
        Entered,
        Exited
    }

    private void ToggleInteractions(ToggleInteractionEvent myEvent)
    {
        ToggleInteractions(myEvent.Lock);
    }

    /// <summary>
    /// The current state is saved before every change, so only one step of history is kept.
    /// </summary>
    private void ToggleInteractions(bool lockInteractions)
    {
        _previousLockedInteractionState = _interactionsLocked;
        if (lockInteractions)
        {
            LockInteractions();
            return;
        }

        UnlockInteractions();
    }

    /// <summary>
    /// Goes through ToggleInteractions, which saves the current state again; two restores in a row
    /// therefore flip back and forth.
    /// </summary>
    private void RestorePreviousInteractionLockState()
    {
        ToggleInteractions(_previousLockedInteractionState);
    }

    /// <summary>
    /// A null item logs an error instead. The message format depends on whether the object is an
    /// animal, an item with a LocationChecker, or neither.
    /// </summary>
    private void LogPlayerAction(Interactable interactable, string action)
    {
        if (interactable == null)
        {
            _logger.Log(LogType.Error,
                    "Player Handle",
                    this,
                    "An attempt to log the interaction of an \"interactable\" object that is NULL");
            return;
        }

        var msg = string.Empty;

        // An exact type check: subclasses of AnimalInteraction fall through to the item branches.
        if (interactable.GetType() == typeof(AnimalInteraction))
        {
            if (interactable is AnimalInteraction animal)
            {
                msg = $"Player {action} {animal.AnimalInfo.Type} named \"{animal.AnimalInfo.Name}\" " +
                      $"(InteractableType: {interactable.InteractableType})";

                if (animal.AnimalInfo.LocationChecker != null &&
                    animal.AnimalInfo.LocationChecker.CurrentLocation != LocationType.None)
                {
                    msg += $" at {animal.AnimalInfo.LocationChecker.CurrentLocation}";

                    if (animal.AnimalInfo.LocationChecker.ObjectOfLocation != null)
                    {
                        msg += " (" + animal.AnimalInfo.LocationChecker.ObjectOfLocation.name + ")";
                    }
                }
                else
                {
                    msg += " at UNKNOWN LOCATION (LocationChecker is NULL or LocationType = NONE... so maybe Outside?)";
                }
            }
        }
        else if (interactable.GetItemInfo() != null && interactable.GetItemInfo().LocationChecker != null)
        {
            // This branch requires the item to have a LocationChecker, like the usable-mode
            // logger.
            if (interactable.GetItemInfo().LocationChecker.ObjectOfLocation != null)
            {
                msg = $"Player {action} with object \"{interactable.GetItemID()}\" (name: \"{interactable.GetItemInfo().name}\") {action}" +
                      $" at {interactable.GetItemInfo().LocationChecker.CurrentLocation} " +
                      $"({interactable.GetItemInfo().LocationChecker.ObjectOfLocation.name})";
            }
            else if (interactable.GetItemInfo().LocationChecker.CurrentLocation == LocationType.None)
            {
                // Items with no location are reported at the nearest parent Building, if any.
                if (interactable.GetComponentInParent<Building>())
                {
                    var building = interactable.GetComponentInParent<Building>().name ?? "";
                    msg = $"Object \"{interactable.GetItemID()}\" {action} at {building}";
                }
                else
                {
                    msg = $"Object \"{interactable.GetItemID()}\" {action} at OUTSIDE or FROM THE EQ/INVENTORY " +
                          "(no \"Building\" component found in object's parent)";
                }
            }
            else
            {
                msg = $"Object \"{interactable.GetItemID()}\" {action}" +
                      $" at {interactable.GetItemInfo().LocationChecker.CurrentLocation}";
            }
        }
        else
        {
            msg = $"Object \"{interactable.GetItemID()}\" {action} at UNKNOWN LOCATION (GetItemInfo() == null)";
        }

        _logger.Log(LogType.Log,
                "Player Handle",
                this,
                msg);
    }

    /// <summary>
    /// A null focus is only logged as an error on entry; on exit it produces a bare state message.
    /// The held item's ID is appended when something is held.
    /// </summary>
    private void LogPlayerUsableModeState(Interactable focus, Interactable held, UsableModeState state)
    {
        if (focus == null && state == UsableModeState.Entered)
        {
            _logger.Log(LogType.Error,
                    "Player Handle",
                    this,
                    "An attempt to log Usable Mode with an \"interactable\" object that is NULL");
            return;
        }

        var msg = string.Empty;
        if (focus != null)
        {
            if (focus.GetType() == typeof(AnimalInteraction))
            {
                if (focus is AnimalInteraction animal)
                {
                    msg = $"Player {state.ToString()} Usable Mode" +
                          $" with {animal.AnimalInfo.Type} named \"{animal.AnimalInfo.Name}\"";

                    if (animal.AnimalInfo.LocationChecker != null)
                    {
                        msg += $" at {animal.AnimalInfo.LocationChecker.CurrentLocation}";

                        if (animal.AnimalInfo.LocationChecker.ObjectOfLocation != null)
                        {
                            msg += " (" + animal.AnimalInfo.LocationChecker.ObjectOfLocation.name + ")";
                        }
                    }
                    else
                    {
                        msg += " at UNKNOWN LOCATION (Location Checker is NULL)";
                    }
                }
            }
            else if (focus.GetItemInfo() != null && focus.GetItemInfo().LocationChecker != null)
            {
                if (focus.GetItemInfo().LocationChecker.ObjectOfLocation != null)
                {
                    msg = string.Format("Player {0} Usable Mode with object \"{1}\" (name: {2})", state,
                              focus.GetItemID(), focus.GetItemInfo().name) +
                          $" at {focus.GetItemInfo().LocationChecker.CurrentLocation} " +
                          $"({focus.GetItemInfo().LocationChecker.ObjectOfLocation.name})";
                }
                else if (focus.GetItemInfo().LocationChecker.CurrentLocation == LocationType.None)
                {
                    if (focus.transform.GetComponentInParent<Building>())
                    {
                        var building = string.Empty;
                        building = focus.transform.GetComponentInParent<Building>().name ?? "";
                        msg =
                            string.Format("{0} Usable Mode with object \"{1}\" at {2}", state, focus.GetItemID(),
                                building);
                    }
                    else
                    {
                        msg =
                            string.Format("{0} Usable Mode with object \"{1}\" at OUTSIDE", state, focus.GetItemID());
                    }
                }
                else
                {
                    msg = string.Format("{0} Usable Mode with object \"{1}\"", state, focus.GetItemID()) +
                          $" at {focus.GetItemInfo().LocationChecker.CurrentLocation}";
                }
            }
            else
            {
                msg = string.Format("{0} Usable Mode with object \"{1}\"", state, focus.GetItemID()) +
                      " at UNKNOWN LOCATION (GetItemInfo() == NULL)";
            }
        }
        else
        {
            msg = state.ToString() + " Usable Mode";
        }


        if (held != null) msg += $" while holding {held.GetItemID()}";

        _logger.Log(LogType.Log,
                "Player Handle",
                this,
                msg);
    }

    /// <summary>
    /// Issues a new DOMove every frame toward the ellipse point closest to the player, lasting the
    /// calculator's RotationDuration.
    /// </summary>
    private void LookAtEllipse()
    {
        if (!UsableMode) return;
        if (!_lookAtEllipse) return;

        _usableModeCenter.DOMove(_ellipseCalculator.GetClosestPoint(transform.position),
            _ellipseCalculator.RotationDuration);
    }

    /// <summary>
    /// Provides production function related to playerFocus
    /// </summary>
    /// <returns>playerFocus</returns>
    public PlayerFocus GetPlayerFocus()
        => _playerFocus;

    /// <summary>
    /// Lets other systems arm the next secondary release to drop the held item.
    /// </summary>
    public void PressedToDrop()
    {
        _readyToDrop = true;
    }

    /// <summary>
    /// Disarms the drop, so the next secondary release only re-arms it.
    /// </summary>
    public void UnpressedToDrop()
    {
        _readyToDrop = false;
    }

    /// <summary>
    /// Stops the drop tween where it is; since it is not completed, the item is not moved to its
    /// end pose.
    /// </summary>
    public void KillDropping()
    {
        if (_droppingInteractable != null) _droppingInteractable.transform.DOKill();
    }

    public Interactable HeldInteractable()
    {
        return _heldInteractable;
    }

    /// <summary>
    /// Sets the held reference only; none of PickUp's steps run (no timer, layer, kinematic change
    /// or events).
    /// </summary>
    public void ForceInjectingInteractable(Interactable obj)
    {
        _heldInteractable = obj;
    }

    public bool IsHolding()
    {
        return _heldInteractable != null;
    }

    public void LockInteractions()
    {
        _interactionsLocked = true;
    }

    public void UnlockInteractions()
    {
        _interactionsLocked = false;
    }

    public GameObject FocusedObject()
    {
        return _playerFocus.FocusedObject();
    }

    public Vector3 FocusedPoint()
    {
        return _playerFocus.FocusPoint().position;
    }

    public Vector4 FocusedTexturePoint()
    {
        return _playerFocus.FocusedTexturePoint();
    }

    public RaycastHit HitPoint()
    {
        return _playerFocus.HitPoint();
    }

    public Interactable FocusedInteractable()
    {
        return _playerFocus.FocusedInteractable();
    }

    public float DistToLastFocus()
    {
        return _playerFocus.LastFocusToFocusDist();
    }

    public Transform GetHand()
    {
        return _hand.transform;
    }

    public Vector3 GetHoldPosition()
    {
        return _holdPoint.GetHandPosition();
    }

    /// <summary>
    /// Recomputes the rotation on every call, so it tracks the camera or player as they turn; a
    /// null item returns the last computed value.
    /// </summary>
    public Quaternion GetFinalRotation(Interactable interactable)
    {
        SetFinalRot(interactable);
        return _finalRotation;
    }

    public bool IsProjecting()
    {
        return _projecting;
    }

    private void OnDestroy()
    {
        // Kills every active DOTween tween in the game, not only this object's.
        DOTween.KillAll();
    }
}
