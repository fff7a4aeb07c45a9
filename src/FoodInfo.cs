/*
 * Lets the player hold a pack of food and pour it into a bowl or trough one unit at a time. While
 * the pack is held, Update runs four steps each frame. It finds a fillable bowl under focus and
 * glides the pack above it, ends pouring when input is released, moves units while the pour
 * animation is paused, and lerps the pack back to the hand when the target is lost. Animation
 * events pause and later disable the animator, and Filling moves food only while the animator's
 * speed is zero. The remaining amount is saved, shown as status and progress, and makes the pack
 * sort lower once empty.
 */
using I2.Loc;
using UnityEngine;
using DG.Tweening;
using Zenject;

public class FoodInfo : Interactable, ISaveLoad, ILimitedUsageItem
{
    [Inject] private readonly InputData _inputData;
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly AudioClipDataBase _audioClips;
    
    /// <summary>
    /// Capacity: InitializeAtAwake fills the pack to this value, and LoadInfo may then overwrite
    /// the amount.
    /// </summary>
    [SerializeField] private int _maxAmount = 800;
    [SerializeField] private Animator _animator;
    [SerializeField] private ParticleSystem _foodParticle;
    [SerializeField] private FoodType _foodType;
    /// <summary>
    /// Seconds between transferred units. The default of 0.03 gives about 33 units a second, so a
    /// full 800-unit pack empties in about 24 s.
    /// </summary>
    [SerializeField] private float _fillDelay = 0.03f;
    
    private int _amount;
    private SaveLoadInfo _saveLoadInfo = new();
    /// <summary>
    /// The bowl currently being poured into, or null; it is cleared whenever focus leaves a
    /// fillable target.
    /// </summary>
    private FoodBowl _foodBowl;
    /// <summary>
    /// True between StartUsing and EndUsing.
    /// </summary>
    private bool _using;
    private AudioSource _audioSource;
    /// <summary>
    /// Ensures the empty-pack messages in Filling are shown once.
    /// </summary>
    private bool _showedEmpty;
    /// <summary>
    /// Progress of the return-to-hand lerp: 0 starts it, and 1 or more means it is idle.
    /// </summary>
    private float goingBackTimer = 1f;
    private bool _isGoingBack;
    private bool _isFillingFoodBowl;
    /// <summary>
    /// Time gathered since the last transferred unit; it is compared with _fillDelay.
    /// </summary>
    private float _fillingDelay;

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();
        
        _amount = _maxAmount;
    }

    protected override void Initialize()
    {
        base.Initialize();
        
        TooltipsHandler.SetProgressBar((float)_amount / (float)_maxAmount, false);

        _audioSource = GetComponent<AudioSource>();
        _audioSource.clip = _audioClips.GetClip(SoundID.Sprinkling_Food);
        
        _foodParticle.Stop();
        UpdateStatus();
        
        if(_amount <= 0)
        {
            TooltipsHandler.SetWarningOnOver("No food inside", Color.yellow);
        }
    }

    /// <summary>
    /// The unit counts double as usage counts for the limited-usage interface.
    /// </summary>
    public float GetMaxUsages()
    {
        return _maxAmount;
    }

    public float GetCurrentUsagesLeft()
    {
        return _amount;
    }

    private void Update()
    {
        // Nothing runs while the pack is not held.
        if (!_isHeld) return;
        
        CheckIfLookingAtTarget();
        ListeningInput();
        Filling();
        MovingBack();

        // Without a target or an active pour, the effects stop and the animator speed returns to
        // 1, so a paused pour animation resumes and can reach its end event.
        if (!_foodBowl || !_using)
        {
            _foodParticle.Stop();
            _audioSource.Stop();
            _animator.speed = 1f;
        }
    }

    private void CheckIfLookingAtTarget()
    {
        if (_player.HeldInteractable() != this) return;

        var focusedObject = _player.FocusedInteractable();
        var canFillFocused = false;

        if (focusedObject)
        {
            // Only bowls and troughs qualify, and only while pouring. A trough needs a FoodBowl
            // component, or the method returns before any filling.
            if (focusedObject.InteractableType ==  InteractableTypes.FoodBowl || focusedObject.InteractableType == InteractableTypes.FoodTrough)
            {
                if (_using)
                {
                    // A target farther than 99 units from the player is dropped and the return to
                    // hand begins.
                    if ((focusedObject.transform.position - _player.transform.position).magnitude > 99f)
                    {
                        if(_foodBowl)
                            _foodBowl.OnEndFocus();
                        
                        _foodBowl = null;
                        transform.DOComplete(true);
                        
                        if (!UpdatePosAndRot && !_isGoingBack)
                        {
                            goingBackTimer = 0f;
                        }

                        return;
                    }
                    
                    // Switching to a different bowl first closes the fill session on the old one,
                    // so its InteractionFinished runs.
                    if (_foodBowl && _foodBowl.gameObject != focusedObject.gameObject)
                    {
                        StopFillingFoodBowl();
                        _foodBowl.OnEndFocus();
                        _foodBowl = null;
                    }

                    if (!_foodBowl) _foodBowl = focusedObject.GetComponent<FoodBowl>();

                    // Taking position control from the player lets the tween below place the pack.
                    UpdatePosAndRot = false;

                    if (!_foodBowl)
                        return;

                    if (!_foodBowl.CanBeFilled)
                    {
                        StopFillingFoodBowl();
                        
                        if(_foodBowl)
                            _foodBowl.OnEndFocus();
                        
                        _foodBowl = null;
                        transform.DOComplete(true);

                        if (!UpdatePosAndRot && !_isGoingBack)
                        {
                            goingBackTimer = 0f;
                        }

                        return;
                    }

                    canFillFocused = true;
                }
            }
        }
        
        // Any frame without a fillable target drops the bowl, completes tweens and starts the
        // return, unless the pack is already returning or the player controls its pose again.
        if (!canFillFocused)
        {
            if(_foodBowl)
            {
                StopFillingFoodBowl();
                _foodBowl.OnEndFocus();
            }
            
            _foodBowl = null;
            transform.DOComplete(true);

            if (!UpdatePosAndRot && !_isGoingBack)
            {
                goingBackTimer = 0f;
            }
        }

        if (_foodBowl)
        {
            if(_using && !_animator.enabled) StartUsing();
            
            if(focusedObject == null) return;

            _foodBowl.OnEnterCrossInteraction();

            // The target is the bowl's drop point when it has one, raised by 0.8. Adding the
            // horizontal offset from emitter to pack puts the emitter over the point, so an
            // emitter 0.1 right of the pivot shifts the pack 0.1 left.
            var dropPos = focusedObject.gameObject.transform.position;
            
            if (_foodBowl.DropPosition) dropPos = _foodBowl.DropPosition.transform.position;
            
            var toHoldPos = transform.position - _foodParticle.transform.position;
            toHoldPos.y = 0;
            
            dropPos.y += 0.8f;
            dropPos += toHoldPos;

            // A new 0.5 s tween starts only when none is running, and setting the timer to 1
            // cancels any return lerp.
            if (!DOTween.IsTweening(this.transform) && transform.position != dropPos)
                transform.DOMove(dropPos, 0.5f);
            
            goingBackTimer = 1f;
        }
    }
    
    /// <summary>
    /// The timer rises by 2 per second, so the return takes about half a second. Lerping from the
    /// current pose with a growing factor eases the pack in, and reaching 1 hands the pose back to
    /// the player.
    /// </summary>
    private void MovingBack()
    {
        if (goingBackTimer >= 1f)
        {
            _isGoingBack = false;
            return;
        }
        
        _isGoingBack = true;
        
        transform.position = Vector3.Lerp(transform.position, _player.GetHoldPosition(), goingBackTimer);
        transform.rotation = Quaternion.Lerp(transform.rotation, _player.GetFinalRotation(this), goingBackTimer);
        goingBackTimer += Time.deltaTime * 2f;

        if (goingBackTimer >= 1f) UpdatePosAndRot = true;
    }

    public override void Use()
    {
        // An enabled animator means a pour is already playing, so repeated Use calls are ignored.
        if (_animator.enabled) return;
       
        StartUsing();    
        
        base.Use();
    }

    private void ListeningInput()
    {
        if (_using)
        {
            if(_inputData.InteractionReleased)
            {
                EndUsing();
            }
        }
    }

    private void Filling()
    {
        // Units move only while the pour animation is paused at speed 0 by OnStartAnimation, the
        // player is pouring, and the target bowl can take food.
        if (_animator.speed <= 0f)
        {
            if (_using)
            {
                if (_foodBowl)
                {
                    if (_foodBowl.CanBeFilled)
                    {
                        _fillingDelay += Time.deltaTime;
                        
                        if (_amount > 0 || _gameplaySettings.InfinityFillingAndSprinkling)
                        {
                            TooltipsHandler.ShowCursor(_player.FocusedInteractable() is FoodBowl
                                ? CursorType.FillFood
                                : CursorType.Hold);

                            if (_foodParticle.isStopped)
                            {
                                _foodParticle.Play();
                                _audioSource.Play();
                            }
                            
                            // One unit leaves the pack each time the delay elapses, unless the
                            // infinite-filling setting is on.
                            if(!_gameplaySettings.InfinityFillingAndSprinkling && _fillingDelay >= _fillDelay) _amount--;
                            
                            if (_amount <= 0)
                            {
                                _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.PackOfFoodBecameEmpty });
                            }
                        }
                        else if(!_foodParticle.isStopped)
                        {
                            _foodParticle.Stop();
                            _audioSource.Stop();
                        }
                        
                        UpdateStatus();
                        

                        if (_amount <= 0 && !_gameplaySettings.InfinityFillingAndSprinkling && !_showedEmpty)
                        {
                            _showedEmpty = true;
                            
                            TooltipsHandler.SetCursor(_player.FocusedInteractable() is FoodBowl ? CursorType.FillFood : CursorType.Hold);
                            TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, TranslationKeys.Empty, Color.yellow);
                            TooltipsHandler.SetWarningOnOver(TranslationKeys.Empty, Color.yellow);
                            
                            _player.GetPlayerFocus().RefreshFocus();
                            return;
                        }

                        // Pouring a different food type onto leftover food empties the bowl first.
                        if (_foodBowl.GetAmount() > 0 && _foodBowl.FoodType != _foodType)
                        {
                            _foodBowl.ResetFillAmount();   
                        }
                        
                        if (!_foodBowl.InUse && _foodBowl.GetAmount() < _foodBowl.GetMaxAmount())
                        {
                            if (_amount > 0 || _gameplaySettings.InfinityFillingAndSprinkling)
                            {
                                if (_foodBowl.GetAmount() <= 0 || _foodBowl.FoodType == _foodType)
                                {
                                    // The bowl gains a unit on the same delay tick in which the
                                    // pack loses one, and WillBeFilled(1) detects the unit that
                                    // completes it.
                                    if (_fillingDelay >= _fillDelay)
                                    {
                                        if (_foodBowl.WillBeFilled(1))
                                        {
                                            _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.InteractionFullyCompleted });
                                        }
                                        
                                        // StartFillingFoodBowl is guarded, so InteractionStarted
                                        // fires once per session.
                                        StartFillingFoodBowl();
                                        _foodBowl.Fill(1);
                                    }

                                    _foodBowl.FoodType = _foodType;
                                }
                            }
                        }
                        
                        if (_amount > 0 && _foodBowl.GetAmount() >= _foodBowl.GetMaxAmount())
                        {
                            TooltipsHandler.SetCursor(CursorType.NoInteraction);
                            TooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.Filled, Color.green);
                        }

                        // The reset comes after both the pack and bowl checks, so both see the
                        // same tick.
                        if (_fillingDelay >= _fillDelay)
                        {
                            _fillingDelay = 0f;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Animation event: unlocks interactions and disables the animator, so Use can start a new
    /// pour.
    /// </summary>
    public void OnEndAnimation()
    {
        _player.UnlockInteractions();

        _animator.StopPlayback();
        _animator.enabled = false;
    }

    public void OnStartAnimation()
    {
        // Animation event: holds the pour pose so that Filling can run.
        _animator.speed = 0f;
    }

    private void StartUsing()
    {
        // No pour starts while the player is projecting a placement.
        if (_player.Projecting) return;
        
        _using = true;
        _player.LockInteractions();
        _animator.enabled = true;
        _player.GetPlayerFocus().RefreshFocus();
        _foodParticle.gameObject.layer = LayerMask.NameToLayer("Interactable"); // Dirty
    }

    /// <summary>
    /// The animator keeps running here; Update then sets speed to 1 and the animation's end event
    /// finishes the cleanup.
    /// </summary>
    private void EndUsing()
    {
        _using = false;
        _player.UnlockInteractions();
        _player.GetPlayerFocus().RefreshFocus();

        if (_foodBowl) StopFillingFoodBowl();
    }

    /// <summary>
    /// _isFillingFoodBowl pairs this with StopFillingFoodBowl, so each session gives the bowl one
    /// started call and one finished call.
    /// </summary>
    private void StartFillingFoodBowl()
    {
        if (_isFillingFoodBowl) return;
        
        if(!_isFillingFoodBowl)_isFillingFoodBowl = true;

        _foodBowl.IsBeingFilled(true);
        _foodBowl.InteractionStarted(transform);
    }

    private void StopFillingFoodBowl()
    {
        if (!_isFillingFoodBowl) return;

        _isFillingFoodBowl = false;
        _foodBowl.IsBeingFilled(false);
        _foodBowl.InteractionFinished(transform);
    }

    public override void TryToInteractWith(Interactable otherInteractable)
    {
        // Bins, doors and a focused interactive object keep the base handling; anything else
        // starts a pour.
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

    private void UpdateStatus()
    {
        // Same clamped percentage as the bowl, so 400 of 800 gives 50.
        SetStatus(Mathf.Lerp(0, 100, (float)_amount / _maxAmount));
        TooltipsHandler.SetProgressBar((float)_amount / (float)_maxAmount, false);
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        // Only the amount is saved, in Int_1; the food type comes from the serialized field.
        _amount = saveLoadInfo.Int_1;

        UpdateStatus();
    }

    public SaveLoadInfo PassSaveInfo()
    {
        _saveLoadInfo.Int_1 = _amount;

        return _saveLoadInfo;
    }

    public override void ObjectHiddenToEQ()
    {
        // Ends the pour so that interactions are unlocked before the pack is put away.
        EndUsing();
        
        base.ObjectHiddenToEQ();
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        var foodBowl = interactable as FoodBowl;

        // Uses the bowl interaction entry and falls back to the trough entry.
        var interaction = InteractionOfType(InteractableTypes.FoodBowl) ?? InteractionOfType(InteractableTypes.FoodTrough);
        
        // An empty pack forbids the action whatever the target is.
        if (_amount <= 0)
        {
            interaction.ActionForbidden = true;
            interaction.Warning = TranslationKeys.PackOfFoodIsEmpty;
            interaction.WarningColor = Color.red;
            
            base.ShowInteractInfoWithOtherObject(interactable);
            
            return;
        }
        
        // For a FoodBowl, occupied takes priority over full; any other target keeps its entry
        // unchanged.
        if (foodBowl)
        {
            if (foodBowl.InUse)
            {
                interaction.CursorType = CursorType.NoInteraction;
                interaction.ActionForbidden = true;
                interaction.Warning = TranslationKeys.Occupied;
                interaction.WarningColor = Color.red;
            }
            else if (foodBowl.IsFull())
            {
                interaction.CursorType = CursorType.NoInteraction;
                interaction.ActionForbidden = true;
                interaction.Warning = TranslationKeys.Filled;
                interaction.WarningColor = Color.red;
            }
            else
            {
                interaction.CursorType = CursorType.FillFood;
                interaction.ActionForbidden = false;
                interaction.Warning = "";
            }
        }
        
        base.ShowInteractInfoWithOtherObject(interactable);
    }

    public override void ShowInfo()
    {
        if (_amount <= 0)
        {
            TooltipsHandler.UseMyTarget();
            TooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.Empty, Color.red);
            TooltipsHandler.ShowCursor(CursorType.Pickup);
            UpdateStatus();
            return;
        }
        
        base.ShowInfo();
    }

    public override int GetSortValue()
    {
        // Empty packs sort as 0 and all others as 1.
        return _amount <= 0 ? 0 :  1;
    }
}
