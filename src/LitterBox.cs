/*
 * Models a carryable litter box whose grit level and pool of excrement objects drive both its
 * visuals and whether animals and the player can use it. An animal is checked with CanDoAction and
 * bound with OnStartAction. DoActions (or BreakAction) is then called step by step, advancing
 * through stages kept in the animal's ActionIndex until Defacate adds one excrement, and
 * FinishWithAction releases the box. A player holding a poop bag triggers Use, which runs CleanUp:
 * a DOTween sequence that scoops one excrement into the bag while input, pausing and tooltips stay
 * locked, guarded by _inSequence. Grit amount and excrement count are the shared state;
 * PassSaveInfo saves them and LoadInfo restores them.
 */
using System.Collections.Generic;
using DG.Tweening;
using Obi;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

public class LitterBox : Interactable, ISaveLoad, IUsableByAnimal
{
    [SerializeField] private Transform _grit;

    /// <summary>
    /// Height added to both the grit's local y position and its local y scale at full grit;
    /// ChangeScaleOfGrit interpolates from 0 up to this value by grit fraction.
    /// </summary>
    [SerializeField] private float _height = 0.05f;
    /// <summary>
    /// Upper bound for _gritAmount; every change is clamped to 0.._maxGritAmount, and
    /// GetGritPercent, Dirtiness thresholds and the grit lerp divide by it.
    /// </summary>
    [SerializeField] private float _maxGritAmount = 100;

    [SerializeField] private Transform _excrementsParent;

    /// <summary>
    /// Pool of excrement objects placed in the box; its Count is the capacity, so _excrementCount
    /// ranges from 0 to Count.
    /// </summary>
    [SerializeField] private List<GameObject> _excrements = new List<GameObject>();
    /// <summary>
    /// Point animals walk to and are held at while turning toward the box before the enter
    /// animation plays.
    /// </summary>
    [SerializeField] private Transform _enterPoint;
    [SerializeField] private NavMeshObstacle _navObstacle;
    [SerializeField] private Animator _roofAnimator;
    /// <summary>
    /// Vertical offset applied to the bag's position during CleanUp; the default -0.4 lowers the
    /// bag 0.4 below the player's origin.
    /// </summary>
    [SerializeField] private float _heightBagOffset = -0.4f;

    public ImpatienceThreshold ImpatienceThreshold { get; set; }

    public bool UnableToUse { get; set; }

    public AnimalAI Animal { get; set; }

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;

    public bool NotInterruptible { get; set; }

    public bool CurrentlyUsed { get; set; }

    public LookingAtTarget LookAtTarget { get; set; }

    public Transform TargetToLookAt { get; set; }

    public bool IsImportant { get; set; }

    /// <summary>
    /// Supplies the shovel transform and the shovel-state toggle used by CleanUp.
    /// </summary>
    [Inject] private readonly PlayerInfo _playerInfo;
    
    /// <summary>
    /// Reused save record; ChangeGritAmount and SetGritAmount write grit into its first float slot,
    /// and PassSaveInfo reallocates that array before returning this same instance.
    /// </summary>
    private SaveLoadInfo _saveLoadInfo = new SaveLoadInfo();
    
    /// <summary>
    /// Animator bool that hides the roof while true; CleanUp and ChangeGritAmount set it, and the
    /// delayed UnhideRoof clears it.
    /// </summary>
    private string _hideBool = "Hide";

    /// <summary>
    /// Number of active excrements; Defacate raises it and each scoop in CleanUp lowers it.
    /// </summary>
    private int _excrementCount;
    private float _gritAmount;

    /// <summary>
    /// Local pose of the grit at zero grit, captured in Initialize from the authored transform.
    /// </summary>
    private Vector3 _emptyPos;
    private Vector3 _emptyScale;

    /// <summary>
    /// True from the moment CleanUp builds its sequence until the sequence's final callback;
    /// CleanUp, Use, OnFocus and ShowInfo all return early while it is set.
    /// </summary>
    private bool _inSequence = false;

    protected override void Initialize()
    {
        // Captured before ChangeScaleOfGrit runs, so the authored transform becomes the empty
        // baseline; with _gritAmount still 0 the lerp leaves it unchanged.
        _emptyScale = _grit.localScale;
        _emptyPos = _grit.localPosition;

        // Replaces any serialized reference with the first obstacle found on this object or its
        // children; OnPickUp and OnDrop null-check the result.
        _navObstacle = GetComponentInChildren<NavMeshObstacle>();

        ChangeScaleOfGrit();
        
        base.Initialize();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Recomputes UnableToUse from the current grit level every time the object is enabled.
        UnhideSelf();

        // Paired with the unsubscribe in OnDisable, so projection changes are only handled while
        // the box is enabled.
        _signalBus.Subscribe<OnChangeProjectionLocationEvent>(OnChangeProjectionLocation);

    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _signalBus.Unsubscribe<OnChangeProjectionLocationEvent>(OnChangeProjectionLocation);

    }

    /// <summary>
    /// Adds one excrement if capacity remains: it increments the count, then activates the first
    /// inactive pooled object. Once the count reaches the pool size, further calls do nothing.
    /// </summary>
    public void Defacate()
    {
        if (!IsExcrementAvailable())
        {
            return;
        }

        _excrementCount += 1;

        foreach (var excrement in _excrements)
        {
            if (!excrement.activeInHierarchy)
            {
                excrement.SetActive(true);
                break;
            }
        }
    }

    public bool IsExcrementAvailable()
    {
        return _excrementCount < _excrements.Count;
    }

    public bool IsTooDirty()
    {
        return Dirtiness() >= 1;
    }

    public bool IsClean()
    {
        return Dirtiness() <= 0;
    }

    public bool IsFull()
    {
        return _gritAmount >= _maxGritAmount;
    }

    public float GetGritPercent()
    {
        return _gritAmount / _maxGritAmount;
    }

    /// <summary>
    /// Returns the filled fraction of the pool, e.g. 1 active of 4 gives 0.25. An empty pool counts
    /// as fully dirty (1), so IsTooDirty is true and IsClean false.
    /// </summary>
    public float Dirtiness()
    {
        if (_excrements.Count <= 0)
        {
            return 1;
        }

        return (float) _excrementCount / (float) _excrements.Count;
    }

    /// <summary>
    /// Runs one scooping animation with the held PoopBag. The bag is released, made kinematic and
    /// moved beside the player, the shovel scoops the first active excrement into it, and the bag
    /// is handed back through ForceToPickUpObjectEvent. Player input, pausing and tooltips stay
    /// locked until the final callback. With no active excrement, the shovel only moves out and
    /// back.
    /// </summary>
    public void CleanUp()
    {
        if (_inSequence)
        {
            return;
        }

        var bag = _player.HeldInteractable() as PoopBag;

        if (bag == null)
        {
            return;
        }

        // Releases the bag from the hand so the sequence can tween its transform directly;
        // clearing UpdatePosAndRot below keeps it from following the hand.
        _signalBus.Fire(new ForceToDropObjectEvent());

        _inSequence = true;
        
        HideInfo();
        
        OnEndFocus();

        _player.GetPlayerFocus().ToggleOnEnterFunction(false);

        _player.LockInteractions();
        _signalBus.Fire(new ToggleAllowToPauseEvent() { Allow = false });
        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.CleanUpLitterBox });

        _signalBus.Fire(new BlockPlayerEvent(true, this, true));
        _signalBus.Fire(new LockToolTipsEvent() { Locked = true });

        var player = _player.transform;

        var shovel = _playerInfo.Shovel;

        var bagRb = bag.Rb;
        bag.UpdatePosAndRot = false;

        // Forbids the bag's interaction of this box's type until the final callback restores it.
        bag.GetInteractionOfType(InteractableType).ActionForbidden = true;
        bag.SetHeldLayer();
        bagRb.isKinematic = true;

        Sequence seq = DOTween.Sequence();

        // Bag target: 0.4 to the player's left and 0.5 ahead, shifted vertically by
        // _heightBagOffset.
        Vector3 holdBagPos = player.position - player.right * 0.4f + player.forward * 0.5f + Vector3.up * _heightBagOffset;

        // The shovel appears 0.5 to the player's right and slides forward while the bag moves;
        // Join runs these tweens in parallel.
        shovel.position = player.position + player.right * 0.5f;
        shovel.gameObject.SetActive(true);
        seq.Append(shovel.DOMove(player.position + player.right * 0.4f + player.forward * 0.6f, 0.5F));
        seq.Join(shovel.DORotateQuaternion(player.rotation, 0.5f));

        seq.Join(bag.transform.DOMove(holdBagPos, 0.4f));

        foreach (var excrement in _excrements)
        {
            if (excrement.activeInHierarchy)
            {
                Transform poopPos = excrement.transform;
                Transform bagPos = bag.transform;

                // For each scoop the sequence pauses, then tilts the shovel and hops it to 0.2
                // above and just behind the excrement, then tilts it flatter and eases it onto the
                // excrement.
                seq.AppendInterval(0.5f);
                seq.Join(shovel.DORotateQuaternion((Quaternion.LookRotation(player.forward - Vector3.up * 0.6f)), 0.4f));
                seq.Join(shovel.DOJump(Vector3.up * 0.2f + poopPos.position - player.forward * 0.2f, 0.3f, 1, 0.5f));
                seq.Append(shovel.DORotateQuaternion((Quaternion.LookRotation(player.forward - Vector3.up * 0.2f)), 0.4f));
                seq.Join(shovel.DOMove(Vector3.up * 0.2f + poopPos.position, 0.4f).SetEase(Ease.InQuart));
                // At the scoop moment the excrement is hidden, the count drops by one and 20 grit
                // is removed, e.g. 50 grit becomes 30, clamped at 0.
                seq.AppendCallback(() =>
                {
                    bag.OpenBag();
                    poopPos.gameObject.SetActive(false);
                    _playerInfo.SetShovelState(true);
                    _excrementCount--;
                    ChangeGritAmount(-20f);
                });
                // Carries the scoop to the bag's position and tips it toward the bag's down
                // direction; the next callback registers the poop in the bag.
                seq.Append(shovel.DOJump(bag.transform.up * 0.2f + holdBagPos, 0.4f, 1, 0.5f));
                seq.Join(shovel.DORotateQuaternion((Quaternion.LookRotation(-bagPos.up)), 0.4f));
                seq.AppendCallback(() =>
                {
                    _playerInfo.SetShovelState(false);
                    bag.PoopAdded();
                });


                // Stops after the first active excrement, so each CleanUp removes at most one.
                break;
            }
        }

        // Bag physics are restored and the bag is handed back before the return tweens start.
        seq.AppendCallback(() =>
        {
            bagRb.isKinematic = false;
            _signalBus.Fire(new ForceToPickUpObjectEvent(){Object = bag});
        });
        // shovel.position is read while the sequence is being built, before any tween runs, so
        // this returns the shovel to its starting point beside the player.
        seq.Append(shovel.DOMove(shovel.position, 0.4f));
        seq.Join(shovel.DORotateQuaternion(Quaternion.LookRotation(player.forward), 0.2f));
        seq.Join(bag.transform.DOMove(_player.GetHoldPosition(), 0.4f));
        
        // The final step undoes every lock set at the start and clears _inSequence; until it runs,
        // the re-entry guards reject further cleanup.
        seq.AppendCallback(() =>
            {
                _signalBus.Fire(new ToggleAllowToPauseEvent() { Allow = true });
                _signalBus.Fire(new LockToolTipsEvent() { Locked = false });

                _signalBus.Fire(new BlockPlayerEvent(false, this, true));

                _player.GetPlayerFocus().ToggleOnEnterFunction(true);

                _player.UnlockInteractions();

                bag.UpdatePosAndRot = true;
                bag.GetInteractionOfType(InteractableType).ActionForbidden = false;
            seq.Kill();
            _inSequence = false;
                _player.GetPlayerFocus().RefreshFocus();
                shovel.gameObject.SetActive(false);
            }
        );

        // The roof stays hidden for 1.5 seconds; cancelling any pending UnhideRoof first means
        // only the latest delay counts.
        _roofAnimator.SetBool(_hideBool, true);
        
        if (IsInvoking(nameof(UnhideRoof)))
        {
            CancelInvoke(nameof(UnhideRoof));
        }
        Invoke(nameof(UnhideRoof), 1.5f);

        // Sets UnableToUse for five seconds, after which UnhideSelf recomputes it from the grit
        // level.
        HideAndAutoUnhide();
    }

    /// <summary>
    /// Adds a signed amount, clamps the result, then updates the save slot and the grit visuals and
    /// briefly hides the roof. The completion action fires only when this call crosses up to full:
    /// from 90, adding 20 fires it and stores 100; from 100, adding 5 does not.
    /// </summary>
    public void ChangeGritAmount(float amount)
    {
        if (_gritAmount < _maxGritAmount && _gritAmount + amount >= _maxGritAmount)
        {
            _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.InteractionFullyCompleted });
        }

        _gritAmount += amount;
        _gritAmount = Mathf.Clamp(_gritAmount, 0, _maxGritAmount);

        _saveLoadInfo.FloatArray_1[0] = _gritAmount;

        ChangeScaleOfGrit();
        
        _roofAnimator.SetBool(_hideBool, true);
        
        if (IsInvoking(nameof(UnhideRoof)))
        {
            CancelInvoke(nameof(UnhideRoof));
        }
        Invoke(nameof(UnhideRoof), 0.5f);
    }

    private void UnhideRoof()
    {
        _roofAnimator.SetBool(_hideBool, false);
    }

    public override void Use()
    {
        if (!_player.IsHolding() || Animal)
        {
            return;
        }

        if (_player.HeldInteractable().InteractableType == InteractableTypes.PoopBag)
        {
            if (_inSequence)
            {
                return;
            }

            CleanUp();
            base.Use();
            ShowInfo();
        }
    }

    /// <summary>
    /// Absolute counterpart of ChangeGritAmount, without the completion action or the roof
    /// animation.
    /// </summary>
    private void SetGritAmount(float amount)
    {
        _gritAmount = amount;
        _gritAmount = Mathf.Clamp(_gritAmount, 0, _maxGritAmount);
        
        _saveLoadInfo.FloatArray_1[0] = _gritAmount;

        ChangeScaleOfGrit();
    }

    /// <summary>
    /// Lerps the grit's local y position and y scale from empty to empty + _height by grit
    /// fraction. For example, with _height 0.05 and 50 of 100 grit, both rise by 0.025. The
    /// excrement parent follows the grit position, so the excrements move up and down with the
    /// grit.
    /// </summary>
    private void ChangeScaleOfGrit()
    {
        Vector3 fullPos = _emptyPos;
        fullPos.y = _emptyPos.y + _height;

        Vector3 fullScale = _emptyScale;
        fullScale.y = _emptyScale.y + _height;

        _grit.localPosition = Vector3.Lerp(_emptyPos, fullPos, _gritAmount / _maxGritAmount);
        _grit.localScale = Vector3.Lerp(_emptyScale, fullScale, _gritAmount / _maxGritAmount);

        _excrementsParent.localPosition = _grit.localPosition;
    }

    /// <summary>
    /// Reacts only while this box is held. Inside a cat or kitty cage the warning text is cleared;
    /// elsewhere a red placement warning is shown.
    /// </summary>
    private void OnChangeProjectionLocation(OnChangeProjectionLocationEvent myEvent)
    {
        if (!IsHeld())
        {
            return;
        }

        _signalBus.Fire(new UseHologramTooltipTargetEvent());
        
        if (myEvent.NewLocation == LocationType.CatCage || myEvent.NewLocation == LocationType.KittyCage)
        {
            TooltipsHandler.ShowInfo(TooltipType.Warning, "");
        }
        else
        {
            TooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.PlaceInCatCage, Color.red);
        }
    }
    /// <summary>
    /// Stores grit in a freshly allocated one-element array and the excrement count in Int_1, then
    /// returns the shared _saveLoadInfo instance.
    /// </summary>
    public SaveLoadInfo PassSaveInfo()
    {
        _saveLoadInfo.FloatArray_1 = new float[1];

        _saveLoadInfo.FloatArray_1[0] = _gritAmount;
        _saveLoadInfo.Int_1 = _excrementCount;

        return _saveLoadInfo;
    }

    /// <summary>
    /// Sets grit directly and replays Defacate Int_1 times so the matching pooled objects become
    /// active; Defacate ignores calls beyond the pool size.
    /// </summary>
    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _gritAmount = saveLoadInfo.FloatArray_1[0];

        for (int index = 0; index < saveLoadInfo.Int_1; index++)
        {
            Defacate();
        }
        UnhideSelf();
    }

    public override void OnFocus()
    {
        if (_inSequence)
        {
            return;
        }
        
        base.OnFocus();
    }

    /// <summary>
    /// Re-enables the obstacle that OnPickUp disabled and recomputes UnableToUse from the grit
    /// level.
    /// </summary>
    public override void OnDrop()
    {
        HideInfo();

        if (_navObstacle != null)
        {
            _navObstacle.enabled = true;
        }

        UnhideSelf();
        base.OnDrop();
        Clickable = true;
    }

    /// <summary>
    /// Turns the obstacle off while the box is carried and sets UnableToUse until the box is
    /// dropped.
    /// </summary>
    public override void OnPickUp()
    {
        base.OnPickUp();
        if (_navObstacle != null)
        {
            _navObstacle.enabled = false;
        }

        UnableToUse = true;
    }

    /// <summary>
    /// The box is usable only while some grit remains; zero grit leaves UnableToUse set.
    /// </summary>
    public void UnhideSelf()
    {
        if (_gritAmount <= 0)
        {
            UnableToUse = true;
            return;
        }

        UnableToUse = false;
    }

    public void Hide()
    {
        UnableToUse = true;
    }

    /// <summary>
    /// Cancels any pending UnhideSelf first, so repeated calls restart the five-second timer
    /// instead of stacking.
    /// </summary>
    public void HideAndAutoUnhide()
    {
        UnableToUse = true;
        if (IsInvoking(nameof(UnhideSelf)))
        {
            CancelInvoke(nameof(UnhideSelf));
        }

        Invoke(nameof(UnhideSelf), 5f);
    }
    
    public override void EndProjecting(bool dropped = true)
    {
        HideInfo();
        base.EndProjecting(dropped);
    }

    /// <summary>
    /// Sets the progress bar to the grit fraction, then applies warnings in order. It shows either
    /// the dirty warning or a low-grit warning below a third of max (about 33.3 of 100; red at
    /// exactly 0, yellow otherwise), then the excrement state. The remaining uses shown are pool
    /// size minus count, e.g. 4 - 1 = 3.
    /// </summary>
    public override void ShowInfo()
    {
        if (_inSequence)
        {
            return;
        }
        
        TooltipsHandler.SetProgressBar(GetGritPercent());

        if (IsTooDirty())
        {
            TooltipsHandler.SetWarningOnOver(TranslationKeys.LitterBoxIsDirty, Color.red);
            TooltipsHandler.SetLeftTooltip("");
        }
        else if (_gritAmount < _maxGritAmount / 3f)
        {
            TooltipsHandler.SetWarningOnOver(TranslationKeys.GritInbankment, _gritAmount == 0 ? Color.red : Color.yellow);
            TooltipsHandler.SetLeftTooltip("");
        }

        if (_excrementCount > 0)
        {
            TooltipsHandler.SetWarningOnOver(TranslationKeys.CanBeUsedByCatXTimes, IsTooDirty() ? Color.red : Color.green,
                new TranslationParameter(TranslationKeys.AmountKey, _excrements.Count - _excrementCount));
            TooltipsHandler.SetLeftTooltip("");
        }
        else
        {
            TooltipsHandler.SetWarningOnOver(TranslationKeys.Clean, Color.green);
            TooltipsHandler.SetLeftTooltip("");
        }

        base.ShowInfo();
    }

    /// <summary>
    /// An animal may start only if a pool slot is free and some grit remains.
    /// </summary>
    public bool CanDoAction(AnimalAI animalAi)
    {
        if (!IsExcrementAvailable())
        {
            return false;
        }

        if (GetGritPercent() == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Stores the animal, which makes Use ignore the player, and disables clicking until
    /// FinishWithAction.
    /// </summary>
    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        Clickable = false;
    }

    /// <summary>
    /// Called repeatedly; progress is kept in animalAi.ActionIndex, and true means finished.
    /// Kittens walk to _enterPoint, hold there while turning to the box and play JumpInLitterBox.
    /// When it ends they play JumpOutLitterBox, turn 180 degrees and Defacate, finishing once back
    /// in Moving. Other animals play UseLitterBox and Defacate when it ends. Both paths reset the
    /// Bladder need to its maximum.
    /// </summary>
    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalAi.AnimalInfo.Type == AnimalType.Kitten)
        {
            switch (animalAi.ActionIndex)
            {
                case 0:
                    if (animalBehaviour.GoToTarget(0.2f, false, _enterPoint, true))
                    {
                        animalAi.ActionIndex += 1;
                    }

                    break;
                case 1:
                    animalBehaviour.ForceMoveToPoint(_enterPoint.position, 5);

                    if (animalBehaviour.RotateToTarget(transform))
                    {
                        animalAi.ActionIndex += 1;
                    }

                    break;
                case 2:

                    // Checking the current state before Play keeps a running clip from restarting;
                    // the next stage waits for the animator to leave that state.
                    if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("JumpInLitterBox"))
                    {
                        animalAi.Behaviour.Animation.Animator.Play("JumpInLitterBox");
                        animalAi.ActionIndex += 1;
                    }

                    break;
                case 3:
                    if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("JumpInLitterBox"))
                    {
                        animalAi.Behaviour.Animation.Animator.Play("JumpOutLitterBox");
                        animalAi.ActionIndex += 1;
                        animalAi.gameObject.transform.Rotate(new Vector3(0,1,0), 180);
                        Defacate();

                    }

                    break;
                case 4:
                    if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Moving"))
                    {
                        if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("JumpOutLitterBox"))
                        {
                            animalBehaviour.Animal.InternalState.SetState(AnimalInternalState.MaxStateValue, AnimalNeedType.Bladder);
                            return true;
                        }
                    }

                    break;
            }

            return false;
        }

        switch (animalAi.ActionIndex)
        {
            case 0:
                if (animalBehaviour.GoToTarget(0.2f, false, _enterPoint, true))
                {
                    animalAi.ActionIndex += 1;
                }

                break;
            case 1:
                animalBehaviour.ForceMoveToPoint(_enterPoint.position, 5);

                if (animalBehaviour.RotateToTarget(transform))
                {
                    animalAi.ActionIndex += 1;
                }

                break;
            case 2:
                if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("UseLitterBox"))
                {
                    animalAi.Behaviour.Animation.Animator.Play("UseLitterBox");

                    animalAi.ActionIndex += 1;
                }

                break;
            case 3:
                if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("UseLitterBox"))
                {
                    Defacate();
                    animalBehaviour.Animal.InternalState.SetState(AnimalInternalState.MaxStateValue, AnimalNeedType.Bladder);
                    return true;
                }

                break;
        }

        return false;
    }

    /// <summary>
    /// An interruption before arrival (stages 0 and 1) ends at once. From stage 2 on, the animal is
    /// already at the box, so the same animation stages run to completion, with picking up disabled
    /// meanwhile.
    /// </summary>
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalAi.AnimalInfo.Type == AnimalType.Kitten)
        {
            switch (animalAi.ActionIndex)
            {
                case 0:
                    return true;
                case 1:
                    return true;
                case 2:
                    Pickable = false;

                    if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("JumpInLitterBox"))
                    {
                        animalAi.Behaviour.Animation.Animator.Play("JumpInLitterBox");
                        animalAi.ActionIndex += 1;
                    }


                    break;
                case 3:
                    if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("JumpInLitterBox"))
                    {
                        animalAi.Behaviour.Animation.Animator.Play("JumpOutLitterBox");
                        animalAi.ActionIndex += 1;
                        animalAi.gameObject.transform.Rotate(new Vector3(0,1,0), 180);
                        Defacate();

                    }

                    break;
                case 4:
                    if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Moving"))
                    {
                        if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("JumpOutLitterBox"))
                        {
                            animalBehaviour.Animal.InternalState.SetState(AnimalInternalState.MaxStateValue, AnimalNeedType.Bladder);
                            return true;
                        }
                    }

                    break;
            }

            return false;
        }

        switch (animalAi.ActionIndex)
        {
            case 0:
                return true;
            case 1:
                return true;
            case 2:
                Pickable = false;

                if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("UseLitterBox"))
                {
                    animalAi.Behaviour.Animation.Animator.Play("UseLitterBox");

                    animalAi.ActionIndex += 1;
                }

                break;
            case 3:
                if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("UseLitterBox"))
                {
                    Defacate();
                    animalBehaviour.Animal.InternalState.SetState(AnimalInternalState.MaxStateValue, AnimalNeedType.Bladder);
                    return true;
                }

                break;
        }

        return false;
    }

    /// <summary>
    /// Restores picking and clicking and clears the animal stored by OnStartAction.
    /// </summary>
    public void FinishWithAction()
    {
        Pickable = true;
        Clickable = true;
        Animal = null;
    }
}
