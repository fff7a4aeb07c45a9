/*
 * Lets the player pour a limited supply of water from a held bottle into a water bowl, or hand the
 * bottle to a sink. While the bottle is held, Update runs four steps each frame:
 * CheckIfLookingAtTarget locks onto a focused bowl and tweens the bottle above it, Using ends the
 * pour when the input is released, Filling moves water one unit at a time, and MovingBack eases
 * the bottle back to the hand pose. StartUsing enables the animator, OnStartAnimation pauses it at
 * speed 0 so Filling can run, and OnEndAnimation disables it. The amount is saved through Int_1.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class WaterBottle : Interactable, ISaveLoad, ILimitedUsageItem
{
    [Inject]
    private readonly InputData _inputData;
    [Inject]
    private readonly GameplaySettings _gameplaySettings;
    [Inject]
    private readonly AudioClipDataBase _audioClips;
    [SerializeField]
    private int _maxAmount = 1600;
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private ParticleSystem _waterParticle;
    [SerializeField]
    private float _fillDelay = 0.03f;
    /// <summary>
    /// Current water units, from 0 up to _maxAmount. It is set to the maximum on awake and changed
    /// later by LoadInfo, Filling and FillWithWater.
    /// </summary>
    private int _amount;
    /// <summary>
    /// Bowl the bottle is currently locked onto. Only CheckIfLookingAtTarget sets or clears it.
    /// </summary>
    private WaterBowl _waterBowl;
    /// <summary>
    /// True from StartUsing until EndUsing. Water is only transferred while it holds.
    /// </summary>
    private bool _using;
    private AudioSource _audioSource;
    /// <summary>
    /// Lets Filling show the empty cues only once. ResetTooltips clears it when FillWithWater adds
    /// water.
    /// </summary>
    private bool _showedEmpty;

    private SaveLoadInfo _saveLoadInfo = new SaveLoadInfo();
    private bool _isGoingBack = false;
    /// <summary>
    /// Progress of the return to the hand pose. A value of 1 or more means idle; setting it to 0
    /// starts MovingBack, which raises it by twice the frame time each frame.
    /// </summary>
    private float goingBackTimer = 1.0f;

    public int WaterAmount => _amount;
    public int MaxAmount => _maxAmount;

    /// <summary>
    /// Time gathered toward the next unit. Each time it reaches _fillDelay, one unit moves.
    /// </summary>
    private float _fillingDelay;
    private Rigidbody _rigidbody;
    public Rigidbody Rigidbody => _rigidbody;

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();

        // Starts full; LoadInfo may replace this with the saved amount.
        _amount = _maxAmount;
        _rigidbody = GetComponent<Rigidbody>();
    }

    protected override void Initialize()
    {
        base.Initialize();

        TooltipsHandler.SetProgressBar((float)_amount / (float)_maxAmount);
        _audioSource = GetComponent<AudioSource>();
        _audioSource.clip = _audioClips.GetClip(SoundID.Waterbottle_Watering);

        _waterParticle.Stop();
        UpdateStatus();

        // A bottle that is loaded empty shows its empty warning at once, because Filling only
        // shows it during a pour.
        if (_amount <= 0)
        {
            TooltipsHandler.SetWarningOnOver(TranslationKeys.Empty, Color.yellow);
        }
    }

    private void Update()
    {
        // All pouring logic runs only while the bottle is in hand.
        if (!_isHeld)
        {
            return;
        }

        CheckIfLookingAtTarget();
        Using();
        Filling();

        MovingBack();

        // With no bowl or no active pour, stop the effects and set the animator speed back to 1,
        // so a paused pour animation resumes instead of staying at speed 0.
        if (!_waterBowl || !_using)
        {
            _waterParticle.Stop();
            _audioSource.Stop();

            _animator.speed = 1f;
        }
    }

    /// <summary>
    /// Guards StartFillingWaterBowl and StopFillingWaterBowl so the bowl gets one
    /// InteractionStarted and one InteractionFinished per pour.
    /// </summary>
    private bool _isFillingWaterBowl;

    /// <summary>
    /// Both usage counters report water units as floats for ILimitedUsageItem.
    /// </summary>
    public float GetMaxUsages()
    {
        return _maxAmount;
    }

    public float GetCurrentUsagesLeft()
    {
        return _amount;
    }

    /// <summary>
    /// Decides which bowl, if any, the held bottle pours into, and moves the bottle over it. A bowl
    /// is kept only while pouring, while a WaterBowl is focused within 99 units, and while that
    /// bowl can be filled. Otherwise the bowl is released through StopFillingWaterBowl and
    /// OnEndFocus. goingBackTimer is then set to 0 so MovingBack eases the bottle back, unless a
    /// return is already running or UpdatePosAndRot is set.
    /// </summary>
    private void CheckIfLookingAtTarget()
    {
        if (_player.HeldInteractable() != this)
        {
            return;
        }

        if (_player.FocusedInteractable() && _player.FocusedInteractable().InteractableType == InteractableTypes.WaterBowl && _using)
        {
            // Straight-line distance, not squared, between the focused bowl and the player.
            var sqrMaginitude = (_player.FocusedInteractable().transform.position - _player.transform.position).magnitude;
            if (sqrMaginitude > 99)
            {
                if (_waterBowl)
                {
                    StopFillingWaterBowl();
                    _waterBowl.OnEndFocus();
                }
                _waterBowl = null;

                transform.DOComplete();
                if (!UpdatePosAndRot && !_isGoingBack)
                {
                    goingBackTimer = 0f;
                }
                return;
            }

            // Focus moved to another bowl, so the old one is released before the new one is taken.
            if (_waterBowl && _waterBowl.gameObject != _player.FocusedInteractable().gameObject)
            {
                StopFillingWaterBowl();
                _waterBowl.OnEndFocus();
                _waterBowl = null;
            }
            if (!_waterBowl)
            {
                _waterBowl = _player.FocusedInteractable().GetComponent<WaterBowl>();
            }
            // Cleared while locked onto a bowl. The release branches only start a return while it
            // is false, and MovingBack sets it to true again once a return completes.
            UpdatePosAndRot = false;

            if (!_waterBowl)
            {
                return;
            }
            if (!_waterBowl.CanBeFilled())
            {
                StopFillingWaterBowl();
                if (_waterBowl)
                {
                    _waterBowl.OnEndFocus();
                }
                _waterBowl = null;

                transform.DOComplete();
                if (!UpdatePosAndRot && !_isGoingBack)
                {
                    goingBackTimer = 0f;
                }
                return;
            }
        }
        else
        {
            if (_waterBowl)
            {
                StopFillingWaterBowl();
                _waterBowl.OnEndFocus();
            }
            _waterBowl = null;

            transform.DOComplete();
            if (!UpdatePosAndRot && !_isGoingBack)
            {
                goingBackTimer = 0f;
            }
        }

        if (_waterBowl)
        {
            if (_amount > 0)
            {
                // Restarts the pour animation when the input is still held but OnEndAnimation has
                // disabled the animator.
                if (_using && !_animator.enabled)
                {
                    StartUsing();
                }

                if (_player.FocusedInteractable() == null)
                {
                    return;
                }

                _waterBowl.OnEnterCrossInteraction();
                var targetPos = _player.FocusedInteractable().gameObject.transform.position;
                if (_waterBowl.DropPosition)
                {
                    targetPos = _waterBowl.DropPosition.transform.position;
                }
                // Horizontal offset from the spout particle to the bottle pivot, so the spout, not
                // the pivot, ends up 0.8 units above the target. Example: a particle 0.1 units in
                // front of the pivot places the pivot 0.1 units behind the target.
                var offset = transform.position - _waterParticle.transform.position;
                offset.y = 0;

                targetPos.y += 0.8f;
                targetPos += offset;

                // A 0.5 second tween starts only when none is running, so the move is not
                // restarted every frame.
                if (!transform.IsTweening() && transform.position != targetPos)
                {
                    transform.DOMove(targetPos, 0.5f);
                }

                // Keeps MovingBack idle while the bottle sits over the bowl.
                goingBackTimer = 1;
            }
        }
    }

    /// <summary>
    /// Eases position and rotation toward the player's hold pose, using goingBackTimer itself as
    /// the lerp factor. The timer grows by 2 × deltaTime, so the return takes about half a second;
    /// at 60 fps that is about 30 steps of 0.033.
    /// </summary>
    private void MovingBack()
    {
        if (goingBackTimer >= 1.0f)
        {
            _isGoingBack = false;
            return;
        }

        _isGoingBack = true;
        transform.position = Vector3.Lerp(transform.position, _player.GetHoldPosition(), goingBackTimer);
        transform.rotation = Quaternion.Lerp(transform.rotation, _player.GetFinalRotation(this), goingBackTimer);
        goingBackTimer += Time.deltaTime * 2;

        if (goingBackTimer >= 1.0f)
        {
            UpdatePosAndRot = true;
        }
    }

    /// <summary>
    /// Further Use calls are ignored while the pour animation is playing. With a sink focused, the
    /// bottle goes to the sink instead of pouring.
    /// </summary>
    public override void Use()
    {
        if (_animator.enabled)
        {
            return;
        }

        var interactable = _player.FocusedInteractable();
        if (interactable != null && interactable.InteractableType == InteractableTypes.Sink)
        {
            _player.FocusedInteractable().GetComponent<Sink>().PassBottleToSink(this, this);
            return;
        }

        StartUsing();

        base.Use();
    }

    private void Using()
    {
        if (_using && _inputData.InteractionReleased)
        {
            EndUsing();
        }
    }

    /// <summary>
    /// Moves water from the bottle into the locked bowl, at most one unit per frame. It runs only
    /// while the animator speed is 0, which OnStartAnimation sets. It also needs an active pour
    /// into a bowl that CanBeFilled.
    /// </summary>
    private void Filling()
    {
        if (_animator.speed > 0f)
        {
            return;
        }

        if (!_using || !_waterBowl || !_waterBowl.CanBeFilled())
        {
            return;
        }

        // The accumulator resets on the frame after it reaches _fillDelay. With _fillDelay at 0.03
        // and 60 fps (0.0167 s per frame), it reaches 0.033 every second frame, so about 30 units
        // move per second.
        if (_fillingDelay >= _fillDelay)
        {
            _fillingDelay = 0f;
        }
        _fillingDelay += Time.deltaTime;

        // InfinityFillingAndSprinkling keeps the pour going and skips the decrement, so the bottle
        // never empties.
        if (_amount > 0 || _gameplaySettings.InfinityFillingAndSprinkling)
        {
            TooltipsHandler.ShowCursor(_player.FocusedInteractable() as WaterBowl ? CursorType.FillWater : CursorType.NoInteraction);

            if (_waterParticle.isStopped)
            {
                _audioSource.Play();
                _waterParticle.Play();
            }

            if (!_gameplaySettings.InfinityFillingAndSprinkling && _fillingDelay >= _fillDelay)
            {
                _amount--;
            }

        }
        else if (!_waterParticle.isStopped)
        {
            _waterParticle.Stop();
            _audioSource.Stop();
        }

        // The first time the bottle runs dry during a pour, the empty cursor and tooltips are
        // shown once and the rest of this frame is skipped.
        if (_amount <= 0 && !_gameplaySettings.InfinityFillingAndSprinkling)
        {
            if (!_showedEmpty)
            {
                _showedEmpty = true;

                _signalBus.Fire(new ChangeCursorEvent { Cursor = _player.FocusedInteractable() as WaterBowl ? CursorType.Empty : CursorType.NoInteraction });

                TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, TranslationKeys.Empty, Color.yellow);
                TooltipsHandler.SetWarningOnOver(TranslationKeys.Empty, Color.yellow);
                TooltipsHandler.SetAdditionalInfoText(TranslationKeys.Empty);

                _player.GetPlayerFocus().RefreshFocus();
                return;
            }
        }
        else if(!_waterBowl.InUse && _waterBowl.GetAmount() < _waterBowl.GetMaxAmount() && ((_amount > 0 || _gameplaySettings.InfinityFillingAndSprinkling)))
        {
            // WillBeFilled(1) is true when one more unit reaches the bowl's capacity, and that
            // reports the interaction as fully completed.
            if(_waterBowl.WillBeFilled(1))
            {
                _signalBus.Fire(new PassActionEvent { Action = PlayerAction.InteractionFullyCompleted });
            }
            
            // StartFillingWaterBowl does nothing after its first call, so only the first unit of a
            // pour notifies the bowl.
            if (_fillingDelay >= _fillDelay)
            {
                StartFillingWaterBowl();
                _waterBowl.Fill(1);
            }
        }

        // A full bowl while the bottle still holds water shows the Filled warning.
        if (_amount > 0 && _waterBowl.GetAmount() >= _waterBowl.GetMaxAmount())
        {
            _signalBus.Fire(new ChangeCursorEvent { Cursor = CursorType.NoInteraction });
            TooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.Filled, Color.green);
        }

        UpdateStatus();
    }

    /// <summary>
    /// Disabling the animator is what lets Use and StartUsing begin another pour.
    /// </summary>
    public void OnEndAnimation()
    {
        _player.UnlockInteractions();

        _animator.StopPlayback();
        _animator.enabled = false;
    }

    /// <summary>
    /// Pauses the animation at the pouring pose; Filling only runs while the speed is 0.
    /// </summary>
    public void OnStartAnimation()
    {
        _animator.speed = 0f;
    }

    /// <summary>
    /// Does nothing while the player is projecting. Otherwise it locks the player's other
    /// interactions until EndUsing or OnEndAnimation unlocks them, and moves the water particle to
    /// the Interactable layer.
    /// </summary>
    private void StartUsing()
    {
        if (_player.Projecting)
        {
            return;
        }

        _player.LockInteractions();

        _animator.enabled = true;
        _using = true;

        _waterParticle.gameObject.layer = LayerMask.NameToLayer("Interactable");

        _player.GetPlayerFocus().RefreshFocus();
    }

    /// <summary>
    /// Leaves the animator enabled. Update sets its speed back to 1 once _using is false, so the
    /// paused animation resumes.
    /// </summary>
    private void EndUsing()
    {
        _using = false;

        _player.UnlockInteractions();

        _player.GetPlayerFocus().RefreshFocus();

        if (_waterBowl)
        {
            StopFillingWaterBowl();
        }
    }

    /// <summary>
    /// Status is a 0 to 100 percentage: 400 of 1600 gives a ratio of 0.25 and a status of 25.
    /// </summary>
    private void UpdateStatus()
    {
        var ratio = (float)_amount / (float)_maxAmount;
        SetStatus(Mathf.Lerp(0, 100, ratio));
        TooltipsHandler.SetProgressBar((float)_amount / (float)_maxAmount);
    }

    #region Water Bowl
    private void StartFillingWaterBowl()
    {
        if (_isFillingWaterBowl)
        {
            return;
        }

        if (!_isFillingWaterBowl)
        {
            _isFillingWaterBowl = true;
        }
        _waterBowl.IsBeingFilled(true);
        _waterBowl.InteractionStarted(transform);
    }

    /// <summary>
    /// Only a bowl that was started is finished, so InteractionFinished is not sent twice.
    /// </summary>
    private void StopFillingWaterBowl()
    {
        if (!_isFillingWaterBowl)
        {
            return;
        }

        _isFillingWaterBowl = false;
        _waterBowl.IsBeingFilled(false);
        _waterBowl.InteractionFinished(transform);
    }
    #endregion

    /// <summary>
    /// Takes the saved amount as it is, with no clamping to _maxAmount.
    /// </summary>
    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _amount = saveLoadInfo.Int_1;

        UpdateStatus();
    }

    /// <summary>
    /// Bins, doors and any focused interactive object get the base interaction; anything else makes
    /// the bottle pour.
    /// </summary>
    public override void TryToInteractWith(Interactable otherInteractable)
    {
        if (otherInteractable as Bin)
        {
            base.TryToInteractWith(otherInteractable);
            return;
        }
        if (otherInteractable as Door)
        {
            base.TryToInteractWith(otherInteractable);
            return;
        }

        if (FocusingInteractiveObject())
        {
            base.TryToInteractWith(otherInteractable);
            return;
        }

        Use();
    }

    public SaveLoadInfo PassSaveInfo()
    {
        _saveLoadInfo.Int_1 = _amount;

        return _saveLoadInfo;
    }

    /// <summary>
    /// Ends any pour first, so interactions are unlocked and the bowl is released before the base
    /// class hides the bottle.
    /// </summary>
    public override void ObjectHiddenToEQ()
    {
        EndUsing();

        base.ObjectHiddenToEQ();
    }

    /// <summary>
    /// Sets up the interaction shown when the bottle hovers over a bowl or a sink. An empty bottle
    /// forbids the bowl action and returns early, so the bowl's state cannot replace that warning.
    /// Otherwise an occupied or full bowl is forbidden, and a free one shows the FillWater cursor
    /// with no warning.
    /// </summary>
    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        if (interactable.InteractableType == InteractableTypes.WaterBowl)
        {
            var script = interactable as WaterBowl;
            var interaction = InteractionOfType(InteractableTypes.WaterBowl);

            if (_amount <= 0)
            {
                interaction.WarningColor = Color.red;
                interaction.ActionForbidden = true;
                interaction.Warning = TranslationKeys.BottleIsEmpty;

                base.ShowInteractInfoWithOtherObject(interactable);
                return;
            }

            if (script)
            {
                if (script.InUse)
                {
                    interaction.CursorType = CursorType.NoInteraction;
                    interaction.ActionForbidden = true;
                    interaction.Warning = TranslationKeys.Occupied;
                    interaction.WarningColor = Color.red;
                }
                else if (script.IsFull())
                {
                    interaction.CursorType = CursorType.NoInteraction;
                    interaction.ActionForbidden = true;
                    interaction.Warning = TranslationKeys.Filled;
                    interaction.WarningColor = Color.red;
                }
                else
                {
                    interaction.CursorType = CursorType.FillWater;
                    interaction.ActionForbidden = false;
                    interaction.Warning = "";
                }
            }
        }
        else if(interactable.InteractableType == InteractableTypes.Sink)
        {
            var sinkInteraction = InteractionOfType(InteractableTypes.Sink);
            sinkInteraction.LeftTooltip = TranslationKeys.Fill;
        }

        base.ShowInteractInfoWithOtherObject(interactable);
    }

    /// <summary>
    /// An empty bottle shows a red Empty warning with the pickup cursor in place of the base info.
    /// </summary>
    public override void ShowInfo()
    {
        if (_amount <= 0)
        {
            TooltipsHandler.UseMyTarget();
            TooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.Empty, Color.red);
            TooltipsHandler.ShowCursor(CursorType.Pickup);
            UpdateStatus();
        }
        else
        {
            base.ShowInfo();
        }
    }

    /// <summary>
    /// Adds only while below the maximum, then clamps: 1590 + 20 gives 1610, which is cut back to
    /// 1600.
    /// </summary>
    public void FillWithWater(int amount = 1)
    {
        if (_amount < _maxAmount)
        {
            _amount += amount;
        }
        if (_amount > _maxAmount)
        {
            _amount = _maxAmount;
        }

        // Clears the empty cues shown by Filling, so they can appear again the next time the
        // bottle runs dry.
        if (_showedEmpty)
        {
            ResetTooltips();
        }

        TooltipsHandler.SetProgressBar((float)_amount / (float)_maxAmount, show: true);
    }

    /// <summary>
    /// An empty bottle sorts as 0 and any other as 1.
    /// </summary>
    public override int GetSortValue()
    {
        if (_amount <= 0)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

    private void ResetTooltips()
    {
        _showedEmpty = false;

        TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, "", Color.yellow);
        TooltipsHandler.SetWarningOnOver("", Color.yellow);
        TooltipsHandler.SetAdditionalInfoText("");
    }
}
