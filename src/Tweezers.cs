/*
 * Runs a pair of tweezers used to pull stuck items out of an animal on a surgery module. While
 * held, it tracks on each frame the nearest pounded stuck item near the focus point, checks
 * whether a pull can start (close enough, no animal geometry between the item and the player) and
 * swaps tooltips to match. Entering usable mode tweens the model onto the item, switches to a
 * temporary camera and locks mouse movement. Dragging the look input then raises a 0–100 progress
 * until the item is pulled out and carried by the model. The carried item can only be dropped on a
 * focused medical tray, which plays a put-down tween and destroys the item four seconds later.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

/// <summary>
/// Este es un monobehavior
/// </summary>
public class Tweezers : Interactable
{
    /// <summary>
    /// Passed as the distance when the healing manager positions the camera on the focused item;
    /// the inspector limits it to 0–1.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float _distToTarget = 1f;
    [SerializeField] private float _takingOutSpeed = 3f;
    [SerializeField] private Vector3 _camOffset = default;
    [SerializeField] private GameObject _tweezerModel;
    [SerializeField] private CursorType _takeItOutCursor = CursorType.TakeItOut;
    [SerializeField] private Vector3 _startScale = Vector3.one;

    [Inject] private readonly HealingManager _healingManager;
    [Inject] private readonly InputController _inputController;

    [Inject] private readonly LayerMasks _layerMasks;

    /// <summary>
    /// Removal progress from 0 to 100; it starts from the item's TakenOutValue, and reaching
    /// exactly 100 triggers PulledOut.
    /// </summary>
    private float _takingOutPercent = 0;

    private Collider _coll;

    private AnimalInfo _animal;
    private StuckItem _focusedStuckItem; //focusedItem or nearest pounded item
    /// <summary>
    /// Nearest pounded item as of the last refresh; _focusedStuckItem takes this value only when
    /// AbleToEnterUsableMode passes.
    /// </summary>
    StuckItem _nearestStuckItem;

    /// <summary>
    /// Local rest pose of the model, captured in Initialize, which EndTakingOut tweens back to.
    /// </summary>
    Quaternion _startModelRoot;
    Vector3 _startModelPos;

    /// <summary>
    /// Visual of a pulled-out item carried by the model; while it is set, no new item is targeted
    /// and Use can drop it on a tray.
    /// </summary>
    private GameObject _heldItem;
    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();
    }

    protected override void Initialize()
    {
        base.Initialize();
        _coll = GetComponent<Collider>();

        _startModelRoot = _tweezerModel.transform.localRotation;
        _startModelPos = _tweezerModel.transform.localPosition;
    }

    private void Update()
    {
        if (!_isHeld)
            return;

        // The nearest item is refreshed first because progress and tooltips read it in the same
        // frame.
        RefreshFocusedPoundedItem();

        WhileTakingOut();

        CheckForChangeTooltips();
    }
    private Transform _currMedTray;

    public override void OnPickUp()
    {
        base.OnPickUp();
        if(TooltipsHandler)
        TooltipsHandler.HideAdditionalInfo();
    }

    public override void OnDrop()
    {
        base.OnDrop();

        _coll.enabled = true;
    }

    /// <summary>
    /// Dropping needs a carried item and a focused medical tray.
    /// </summary>
    private bool IsAbleToDrop()
    {
        if (_heldItem == null)
            return false;

        return _player.FocusedInteractable().InteractableType == InteractableTypes.MedicalTray;
    }

    /// <summary>
    /// True while the approach tween of StartTakingOut runs, so WhileTakingOut neither moves the
    /// model nor adds progress until ReturnWhenPounted clears it.
    /// </summary>
    bool _lockRefreshingTweezerPos;
    public override void Use()
    {
        if (!IsAbleToDrop())
            return;

        base.Use();

        StartDroppping();
    }
    private void StartDroppping()
    {
        if (_heldItem == null)
            return;

        // Running tweens on both the model and the item are killed so that only the put-down
        // sequence drives them.
        _tweezerModel.transform.DOKill(false);
        _heldItem.transform.DOKill(false);

        _currMedTray = _player.FocusedInteractable().transform;

        // The player and interactions stay blocked through the whole put-down and return, and are
        // released only in the final callback.
        _signalBus.Fire(new BlockPlayerEvent(true, this, true));

        _signalBus.Fire(new ToggleInteractionEvent() { Lock = true });

        // The model is unparented so it jumps to the tray point in world space; it returns to this
        // object's position and is reparented at the end.
        _tweezerModel.transform.parent = null;

        var s = _tweezerModel.transform.rotation;

        var seq = DOTween.Sequence();

        //PUT DOWN
        seq.Append(_tweezerModel.transform.DOJump(_player.FocusedPoint(), 0.1f, 1, 0.7f));
        // The model tilts 120 degrees about its x axis on the way down and goes back to the
        // captured rotation on the way back.
        seq.Join(_tweezerModel.transform.DORotateQuaternion(s * Quaternion.Euler(90 + 30, 0, 0), 1f));
        // Halfway through, the item is handed to the tray, moved to the Default layer and
        // scheduled for destruction four seconds later.
        seq.AppendCallback(delegate
        {
            _tweezerModel.transform.localScale = Vector3.one;
            _heldItem.transform.parent = _currMedTray;
            _heldItem.layer = LayerMask.NameToLayer("Default");
            Destroy(_heldItem, 4);
        });
        seq.Append(_tweezerModel.transform.DOMove(transform.position, 0.7f));
        seq.Join(_heldItem.transform.DORotate(Vector3.up, 0.2f));
        seq.Join(_tweezerModel.transform.DORotateQuaternion(s, 0.7f));
        seq.AppendCallback(delegate
        {
            _tweezerModel.transform.parent = this.transform;

            _signalBus.Fire(new BlockPlayerEvent(false, this, true));
            _signalBus.Fire(new ToggleInteractionEvent() { Lock = false });

            _heldItem = null;
            _currMedTray = null;
        });

        seq.Play();


    }



    /// <summary>
    /// Skipped while an item is carried or during usable mode, so the target stays fixed during a
    /// pull. With no animal focused, both item references and the follow point are cleared;
    /// otherwise the follow point is updated only when the nearest pounded item changes.
    /// </summary>
    private void RefreshFocusedPoundedItem()
    {
        if (_heldItem)
            return;

        if (InUsableMode)
            return;
    

        AnimalInteraction animal = _player.FocusedInteractable() as AnimalInteraction;
        _animal = animal ? animal.AnimalInfo : null;

        if(_animal == null)
        {
            _focusedStuckItem = null;
            _nearestStuckItem = null;
            _healingManager.SetFollowPointForArea(null);

            return;
        }


        StuckItem stuckItem = _animal.Wounds.NearestPoundedItem(_player.FocusedPoint(), HealingPoundedState.Pounded);




        if (_nearestStuckItem == stuckItem)
        {
            return;
        }

        _nearestStuckItem = stuckItem;

        if (_nearestStuckItem == null)
        {
            _healingManager.SetFollowPointForArea(null);
            return;
        }

        _healingManager.SetFollowPointForArea(_nearestStuckItem.Item.transform);  
    }

    /// <summary>
    /// Every condition must hold: a focused animal on a surgery module, no carried item, a nearest
    /// item within 0.1 of the focus point, and no hit on the animals mask within 3 units on a ray
    /// from the item toward the player.
    /// </summary>
    private bool AbleToEnterUsableMode()
    {
        if (_animal == null || !_animal.Interaction.IsOnModule(ModuleFunctionType.Surgery))
            return false;

        if (_heldItem)
            return false;

        if (_nearestStuckItem == null)
            return false;

        if (Vector3.Distance(_player.FocusedPoint(), _nearestStuckItem.Item.transform.position) > 0.1f)
            return false;

        RaycastHit hit;

        Vector3 dir = _player.transform.position - _nearestStuckItem.Item.transform.position;
        // The ray starts 0.01 along the item's forward axis, and any animal hit means the item is
        // occluded from the player.
        if (Physics.Raycast(new Ray(_nearestStuckItem.Item.transform.position + _nearestStuckItem.Item.transform.forward * 0.01f, dir), out hit, 3f, _layerMasks.AnimalsMask, QueryTriggerInteraction.Ignore))
        {
            return false;
        }

        return true;
    }

    public override void EnterUsableMode(Interactable other)
    {
        // Tooltips are checked first because that is what sets _focusedStuckItem, which entry
        // requires.
        CheckForChangeTooltips();

        if (_focusedStuckItem == null)
            return;

        if (!AbleToEnterUsableMode())
            return;

        

        base.EnterUsableMode(other);
    }

    protected override void OnEnterUsableMode()
    {
        // Sprite markup for the key hint in the drag instruction; a different sprite index is used
        // when the current device is a gamepad.
        TranslationParameter param = new TranslationParameter(TranslationKeys.KeyIndex, "<sprite index = 19>");
        if (_inputController.GetCurrentDevice() == Device.Gamepad)
        {
            param.Value = "<sprite index=3>";
        }

        _signalBus.Fire(new SetTooltipEvent(TooltipType.AdditionalInfo, TranslationKeys.DragToTakeOut, param));
        TooltipsHandler.ShowAdditionalInfo();

        StartTakingOut();
    }
    protected override void OnExitUsableMode()
    {
        base.OnExitUsableMode();
        TooltipsHandler.HideAdditionalInfo();

        EndTakingOut();
    }


    void WhileTakingOut()
    {
        if (_heldItem)
            return;

        if (!InUsableMode)
            return;

        if (!_animal)
            return;

        if (_focusedStuckItem == null)
        {


            return;
        }

        // Clamping makes exactly 100 reachable, so full progress switches to the pull-out instead
        // of more dragging.
        if (_takingOutPercent == 100)
        {
            PulledOut();
            return;
        }

        if(_lockRefreshingTweezerPos)
        {
            return;
        }

        Vector2 dir = _inputController.LookWithSensivitySetting();

        // Only a drag where x is greater than y adds progress, because the clamp to -2..0 discards
        // the other direction. For example, dir (0.5, 0) with a fixed delta of 0.02 gives -2, so
        // progress rises by 2 times _takingOutSpeed, which is 6 by default.
        var v = Mathf.Clamp((dir.y - dir.x) * Time.fixedDeltaTime * 200, -2, 0);

        // The bar shows the progress from before this frame's change.
        _animal.Interaction.TooltipsHandler.SetProgressBar(_takingOutPercent / 100f, true);
        _takingOutPercent -= (v * _takingOutSpeed);
        _takingOutPercent = Mathf.Clamp(_takingOutPercent, 0, 100);

        _focusedStuckItem.VisualisedItem.transform.rotation = _tweezerModel.transform.rotation;
        // The visual item slides out along the item's forward axis by progress/4000 of the
        // animal's interactable scale; at progress 100 and scale 1 that is 0.025 units.
        _focusedStuckItem.VisualisedItem.transform.position = _focusedStuckItem.Item.transform.position + _focusedStuckItem.Item.transform.forward * _animal.Interaction.ScaleOfInteractables * _takingOutPercent / 4000f;


        _tweezerModel.transform.position = _focusedStuckItem.VisualisedItem.transform.position;

        // The model is squashed to 0.4 on y while pulling, scaled by the animal's interactable
        // scale.
        _tweezerModel.transform.localScale = new Vector3(1,0.4f,1) * _animal.Interaction.ScaleOfInteractables; ;



        var tickFactor = 0f;

        // Ticks are also twisted by progress/30 times 57.29578 degrees per radian, so progress 30
        // adds about 57 degrees of roll and progress 100 about 191.
        if (_focusedStuckItem.IsTick)
        {
            tickFactor =  _takingOutPercent / 30 *  57.29578f;
        }

        _tweezerModel.transform.rotation = Quaternion.LookRotation(-_focusedStuckItem.Item.transform.forward) * Quaternion.Euler(0, 0, 90 + tickFactor);
    }


    /// <summary>
    /// Lifts the model to a point 0.35 in front of the camera, waits 0.3 seconds, then exits usable
    /// mode from the sequence. Meanwhile the item is taken out, its visual is attached to the model
    /// 1.2 times larger on the Held Object layer, both player actions are reported and the TakeOut
    /// medicine is applied.
    /// </summary>
    void PulledOut()
    {
        var seq = DOTween.Sequence();
        seq.Append(_tweezerModel.transform.DOMove(Camera.main.transform.position + Camera.main.transform.forward * 0.35f, 0.6f));
        seq.Join(_tweezerModel.transform.DORotateQuaternion(Camera.main.transform.rotation * Quaternion.Euler(-90, 80, 40), 0.8f));
        seq.AppendInterval(0.3f);
        seq.AppendCallback(OnExitUsableMode);
        seq.OnComplete(delegate
        {
            seq.Kill();
        });
        _focusedStuckItem.TakeOut();

        _heldItem = _focusedStuckItem.VisualisedItem;
        if (_heldItem != null)
        {
            _heldItem.transform.parent = _tweezerModel.transform;
            _heldItem.transform.localScale *= 1.2f;
            _heldItem.layer = LayerMask.NameToLayer("Held Object");
            _heldItem.transform.localPosition =-Vector3.up * 0.005f;
        }
        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.PulledTick});

        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.InteractionFullyCompleted });

        _animal.Interaction.TooltipsHandler.SetProgressBar(-1, true);

        _animal.DiseasesController.ApplyMedicine(Medicine.TakeOut);

        seq.Play();
    }

    void CorrectCameraPos()
    {
        _healingManager.SetDefaultPosRot(_focusedStuckItem.Item.transform, _distToTarget, 30f);
    }

    /// <summary>
    /// Unparents the model and tweens it onto the visual item over 0.4 seconds while interactions
    /// are locked; ReturnWhenPounted then unlocks them and lets WhileTakingOut run. Progress
    /// resumes from the item's stored TakenOutValue, and the camera switches to the temporary one
    /// aimed at the item.
    /// </summary>
    void StartTakingOut()
    {
        _tweezerModel.transform.parent = null;
        _lockRefreshingTweezerPos = true;
        _signalBus.Fire(new ToggleInteractionEvent() { Lock = true });

        // The local is captured by the callback so that it receives the item targeted at the
        // start.
        StuckItem item = _focusedStuckItem;

        var seq = DOTween.Sequence();
        seq.Append(_tweezerModel.transform.DOMove(_focusedStuckItem.VisualisedItem.transform.position, 0.4f));
        seq.Join(_tweezerModel.transform.DORotateQuaternion(Quaternion.LookRotation(-_focusedStuckItem.Item.transform.forward) * Quaternion.Euler(0, 0, 90), 0.4f));
        seq.Join(_tweezerModel.transform.DOScale(_startScale * _animal.Interaction.ScaleOfInteractables, 0.4f));
        seq.AppendCallback(delegate
        {
            ReturnWhenPounted(item, seq);
        });
        _takingOutPercent = _focusedStuckItem.TakenOutValue;

        UpdatePosAndRot = false;

        _player.GetPlayerFocus().LockMovingMouseInUsableMode();

        CorrectCameraPos();

        _healingManager.SwitchToTempCamera();
    }

    void ReturnWhenPounted(StuckItem item, Sequence seq)
    {
        _signalBus.Fire<ToggleInteractionEvent>(new ToggleInteractionEvent { Lock = false });
        _lockRefreshingTweezerPos = false;

        if (seq != null)
        {

            seq.Kill();
        }
    }

    /// <summary>
    /// Tweens the model back to its captured local pose and start scale while interactions are
    /// locked. The final callback clears the focused item, unlocks interactions, refreshes focus,
    /// unlocks mouse movement and unblocks the player.
    /// </summary>
    void EndTakingOut()
    {
        CheckForChangeTooltips();

        CancelInvoke("EndTakingOut");
        _signalBus.Fire(new ToggleInteractionEvent(){ Lock = true});

        var _seq = DOTween.Sequence();
        _seq.Append(_tweezerModel.transform.DOLocalMove(_startModelPos, 0.3f));
        _seq.Join(_tweezerModel.transform.DOLocalRotateQuaternion(_startModelRoot, 0.3f));
        _seq.Join(_tweezerModel.transform.DOScale(_startScale, 0.4f));
        _seq.AppendCallback(delegate
        {
            _focusedStuckItem = null;


            _signalBus.Fire(new ToggleInteractionEvent() { Lock = false });

            _player.GetPlayerFocus().RefreshFocus();
            _player.GetPlayerFocus().UnlockMovingMouseInUsableMode();

            _signalBus.Fire(new BlockPlayerEvent(false, this,true));

            if (_seq != null)
                _seq.Kill();
        });


        // An item left before full progress snaps its visual back onto the stuck position.
        if(_focusedStuckItem != null)
        if (_focusedStuckItem.VisualisedItem != null && _focusedStuckItem.Item != null)
            if(_takingOutPercent < 100)
            _focusedStuckItem.VisualisedItem.transform.position = _focusedStuckItem.Item.transform.position;



        _healingManager.SwitchToMainCamera();
        _healingManager.SetFollowPointForArea(null);

        UpdatePosAndRot = true;
        // Reparenting before the tween plays makes the local move and rotation targets relative to
        // the tweezers again.
        _tweezerModel.transform.parent = transform;

        // Scale resets to one only when nothing is carried.
        if(!_heldItem)
        {
            _tweezerModel.transform.localScale = Vector3.one;
        }

        _seq.Play();
    }

    /// <summary>
    /// Outside usable mode, this moves focus to the nearest item when a pull can start and shows
    /// the take-out tooltip; otherwise it drops the focus and shows the find-item warning. Each
    /// branch acts only on a change, so tooltips are not fired again every frame.
    /// </summary>
    private void CheckForChangeTooltips()
    {
        if (InUsableMode)
            return;

        if (AbleToEnterUsableMode())
        {
            if (_nearestStuckItem == _focusedStuckItem)
                return;

            _focusedStuckItem = _nearestStuckItem;
            _healingManager.SetFollowPointForArea(_focusedStuckItem.Item.transform);

            TakeItOutTooltip();

            return;
        }
        else
        {
            if (_focusedStuckItem == null)
                return;

            _focusedStuckItem = null;
            _healingManager.SetFollowPointForArea(null);

            NoFocusedStuckItem();
        }
    }

    public override void CheckForExittingUsableMode()
    {
        // The exit check is skipped entirely while the player's interactions are locked.
        if (_player.LockedInteractions)
            return;

        base.CheckForExittingUsableMode();
    }

    void TakeItOutTooltip()
    {
        ItemTooltipHandler tooltipHandler = _animal.Interaction.TooltipsHandler;
        // The tooltip is anchored on the item and raised by a tenth of the screen height.
        _signalBus.Fire(new PassTooltipTargetEvent()
        {
            TargetByTransform = _focusedStuckItem.Item.transform,
            ScreenOffset = Vector2.up * Screen.height / 10f
        });

        tooltipHandler.ShowCursor(_takeItOutCursor);
        tooltipHandler.ShowInfo(TooltipType.Left, TranslationKeys.Hold);
        tooltipHandler.ShowInfo(TooltipType.Warning, TranslationKeys.TakeItOut, Color.green);

        _animal.Interaction.OnEnterCrossInteraction();
    }

    void NoFocusedStuckItem()
    {
        ItemTooltipHandler tooltipHandler = _animal.Interaction.TooltipsHandler;
        _signalBus.Fire(new PassTooltipTargetEvent()
        {
            TargetByTransform = _nearestStuckItem.Item.transform
        });
        tooltipHandler.ShowCursor(CursorType.Normal);
        tooltipHandler.ShowInfo(TooltipType.Warning, TranslationKeys.FindStuckItem, Color.yellow);
        _animal.Interaction.OnEnterNoInteraction();
    }


    /// <summary>
    /// On an animal off a surgery module, this warns that the surgery table is needed; with an item
    /// carried, it asks for the tray. Otherwise it refreshes the nearest item and shows the
    /// take-out, find-item or the animal's own info. On a medical tray, dropping is offered only
    /// while an item is carried.
    /// </summary>
    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        if (interactable as AnimalInteraction)
        {
            ItemTooltipHandler tooltipHandler = interactable.TooltipsHandler;

            tooltipHandler.UseMyTarget();

            if (!((AnimalInteraction)interactable).IsOnModule(ModuleFunctionType.Surgery))
            {
                tooltipHandler.ShowInfo(TooltipType.Warning, TranslationKeys.NeedSth, Color.red, 
                    new TranslationParameter(TranslationKeys.ItemKey, 
                    TranslationKeys.GetItemNameKeyFromID(ItemID.Medical_SurgeryTable)));
                tooltipHandler.ShowCursor(CursorType.NoInteraction);
                
                interactable.OnEnterNoInteraction();
            }
            else
            {
                if(_heldItem != null)
                {
                    
                    tooltipHandler.ShowCursor(_takeItOutCursor);
                    tooltipHandler.ShowCursor(CursorType.NoInteraction);
                    tooltipHandler.ShowInfo(TooltipType.Warning, TranslationKeys.PutItemIntoMedicalTray, Color.red);
                    interactable.OnEnterCrossInteraction();
                    return;
                }


                RefreshFocusedPoundedItem();


                if (_focusedStuckItem != null)
                    {
                        TakeItOutTooltip();
                    }
                    else
                    {
                    if(_nearestStuckItem != null)
                    {
                        NoFocusedStuckItem();
                    }
                    else
                    {
                        interactable.ShowInfo();
                    }
                    }
            }
            return;
        }
        else if(interactable.InteractableType == InteractableTypes.MedicalTray)
        {
            if (_heldItem)
            {
                interactable.TooltipsHandler.ShowCursor(CursorType.Throw);
                interactable.TooltipsHandler.ShowInfo(TooltipType.Left, TranslationKeys.Drop);


                interactable.OnEnterCrossInteraction();
            }
            else
            {
                interactable.TooltipsHandler.ShowCursor(CursorType.NoInteraction);
                interactable.TooltipsHandler.ShowInfo(TooltipType.Warning);

                interactable.OnEnterNoInteraction();
            }
        }
        else
        {
            base.ShowInteractInfoWithOtherObject(interactable);
        }
    }
}
