/*
 * Lets the player give a held item to an animal. While the item is held, SetInteractionWithAnimal
 * and CheckApplyingAvailableness keep the tooltip and focus in step with whether the animal is
 * free and faced. Use locks the player, turns off the animal's AI, queues _action on it and starts
 * polling CheckIsFree. When the animal signals it is ready, GiveMedicine fires
 * StartAnimationEvent. OnStartAnimation arms a 5 second WaitedTooLong fallback, and OnEndAnimation
 * or BreakAction undo the locks. _animal and _shouldRotateToTarget are shared by all of these and
 * are cleared on every exit path.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public abstract class GivableToAnimal : Interactable, IAnimatable
{
    [Inject] 
    private readonly PlayerInfo _playerInfo;
    
    #region Fields
    /// <summary>
    /// Seconds that CheckIsFree waits for the animal to start _action before it gives up.
    /// </summary>
    private float maxTimeOut = 5;
    [SerializeField] private CharacteristicBoneName _mainTarget = CharacteristicBoneName.Mouth;
    [SerializeField] protected AnimationType _animationType;
    [HideInInspector] public AnimationType AnimationType { get => _animationType; set => _animationType = value; }
    [SerializeField] protected GameObject alternativeObjectToGive;
    [SerializeField] protected List<AnimalType> _onlyAnimalTypes = new List<AnimalType>();
    [SerializeField] protected GameObject _animalActionObj;
    protected AnimalInteraction _focusedAnimal;
    protected AnimalInfo _animal;
    protected IUsableByAnimal _action;
    private float timeOut;
    private bool _inRange;
    private bool _isBusy;
    private bool _shouldRotateToTarget;
    #endregion
    
    /// <summary>
    /// The subscriptions are made on enable and dropped on disable, so only active items react to
    /// animal events.
    /// </summary>
    protected override void OnEnable()
    {
        _signalBus.Subscribe<AnimalReadyToGetMedicineOrSnackEvent>(GiveMedicine);
        _signalBus.Subscribe<BreakAnimationWithAnimalEvent>(BreakAction);
        
        base.OnEnable();
    }

    protected override void Initialize()
    {
        base.Initialize();
        if (_animalActionObj != null)
            _action = _animalActionObj.GetComponent<IUsableByAnimal>();
    }

    protected override void OnDisable()
    {
        _signalBus.TryUnsubscribe<AnimalReadyToGetMedicineOrSnackEvent>(GiveMedicine);
        _signalBus.TryUnsubscribe<BreakAnimationWithAnimalEvent>(BreakAction);
        
        base.OnDisable();
    }

    private void Update()
    {
        // Focus is refreshed only while the item is in hand, so the tooltip follows the animal's
        // changing state.
        if (IsHeld())
            CheckApplyingAvailableness(_focusedAnimal);

        // While an interaction runs, the player is turned to face the animal every frame.
        if (_shouldRotateToTarget && _animal)
        {
            _playerInfo.PlayerMovement.RotateTowards(_animal.Mouth.position);
            _playerInfo.PlayerMovement.RotateTowards(_animal.Bones.GetCharacteristicBoneTransform(_mainTarget).transform.position);
        }
    }
    
    private void CheckApplyingAvailableness(AnimalInteraction animal)
    {
        if(animal == null) return;
        if(animal.AnimalInfo == null) return;
        if(animal.AnimalInfo.AnimalAI == null) return;
        if(_action == null) return;

        // Busy means _action currently refuses this animal's AI.
        var isBusy = !_action.CanDoAction(animal.AnimalInfo.AnimalAI);
        if (_isBusy != isBusy)
        {
            _isBusy = isBusy;
            _player.GetPlayerFocus().RefreshFocus();
            // Only one change is handled per call. A range change found together with a busy
            // change is picked up on the next frame.
            return;
        }

        var inRange = IsInRange(animal.transform);
        if (_inRange != inRange)
        {
            _inRange = inRange;
            _player.GetPlayerFocus().RefreshFocus();
        }
    }
    
    public override void Use()
    {
        if (!_player.FocusedObject()) return;
        if (!(_player.FocusedInteractable() as AnimalInteraction))
            return;

        _animal = _player.FocusedInteractable().gameObject.GetComponent<AnimalInfo>();

        if (_animal == null) return;

        // Each check below must pass before anything is locked, so a failed Use leaves the player
        // and the animal untouched.
        if (_animal.Interaction.AnimalState == AnimalState.VeryBusy)
            return;

        if (!ActionIsReadyToBePerformed())
            return;
        if (!_action.CanDoAction(_animal.AnimalAI))
            return;



        _itemInfo.LocationChecker.CanBeAssignedAsChild = false;
        
        // The AI is turned off before the action is queued, and every exit path turns it back on.
        _animal.AnimalAI.EnableAI(false);
        
        _signalBus.Fire<ToggleFocusEvent>(new ToggleFocusEvent { Enable = false });
        _signalBus.Fire<LockToolTipsEvent>(new LockToolTipsEvent { Locked = true });
        _signalBus.Fire<BlockPlayerEvent>(new BlockPlayerEvent(true, this, true));
        _animal.AnimalAI.StopInteraction();
        _animal.AnimalAI.AddAction(_action);
        HideInfo();
        // Resets the timeout counter that CheckIsFree adds frame time to.
        timeOut = 0;
        _shouldRotateToTarget = true;
        // A zero delay makes CheckIsFree run on the next frame and then reschedule itself, so it
        // polls about once per frame.
        Invoke(nameof(CheckIsFree), 0);
    }
    
    public virtual void BreakAction(BreakAnimationWithAnimalEvent myEvent)
    {
        // The event is broadcast for any animal, so only the animal this item is working with is
        // handled.
        if (_animal != myEvent.AnimalInfo)
            return;

        UpdatePosAndRot = true;
        
        if (_rb)
            _rb.isKinematic = AlwaysKinematic;
        
        _animal.AnimalAI.EnableAI(true);
        UnlockPlayer();
        _animal = null;
        _shouldRotateToTarget = false;
    }
    
    public virtual void OnEndAnimation()
    {
        if (_animal)
        {
            PlayInteractionSound(InteractableTypes.Animal, _animal);
            
            UpdatePosAndRot = true;
        
            if (_rb)
                _rb.isKinematic = AlwaysKinematic;
        
            _animal.AnimalAI.EnableAI(true);
            UnlockPlayer();
            _animal = null;
            _shouldRotateToTarget = false;
        }
    }

    private void UnlockPlayer()
    {
        // Cancels the fallback armed in OnStartAnimation so it cannot fire after a clean finish.
        CancelInvoke(nameof(WaitedTooLong));
        _player.UnlockInteractions();
        _signalBus.Fire<ToggleFocusEvent>(new ToggleFocusEvent { Enable = true });
        _signalBus.Fire<LockToolTipsEvent>(new LockToolTipsEvent { Locked = false });
        _signalBus.Fire<BlockPlayerEvent>(new BlockPlayerEvent(false, this, true));
    }
    
    public void OnStartAnimation()
    {
        if (_animal)
        {
            // Stops the item following the hand so the animation can move it.
            UpdatePosAndRot = false;
            if (_animalActionObj != null)
                Invoke(nameof(WaitedTooLong), 5);
        }
    }

    void WaitedTooLong()
    {
        // The parameterless form is what Invoke calls by name. It also clears the shared state
        // that the overload leaves alone.
        WaitedTooLong(_animal);
        _animal = null;
        _shouldRotateToTarget = false;
    }

    [ContextMenu("Break action")]
    protected void WaitedTooLong(AnimalInfo animal)
    {
        // Clearing the animal's queued actions comes before turning its AI back on. Player locks
        // are released even when no animal is given.
        if (animal)
        {
            animal.AnimalAI.ClearActions();
            _animal.AnimalAI.EnableAI(true);
        }
        _signalBus.Fire<ToggleFocusEvent>(new ToggleFocusEvent { Enable = true });
        _player.UnlockInteractions();
        _signalBus.Fire<LockToolTipsEvent>(new LockToolTipsEvent { Locked = false });
        _signalBus.Fire<BlockPlayerEvent>(new BlockPlayerEvent(false, this, true));
    }

    void GiveMedicine(AnimalReadyToGetMedicineOrSnackEvent myEvent)
    {
        // Only the animal this item is working with may receive it.
        if (myEvent.AnimalInfo != _animal)
            return;

        ResetLayerToDefault();

        // Both pending timers are cancelled because the hand-off has begun. The animation's own
        // start and end hooks take over.
        CancelInvoke(nameof(WaitedTooLong));
        CancelInvoke(nameof(CheckIsFree));

        _signalBus.Fire<StartAnimationEvent>(new StartAnimationEvent
                                             {
                                                 ObjectToGive = ObjectToGive(),
                                                 Animal = _animal,
                                                 Caller = this
                                             });
    }

    void CheckIsFree()
    {
        // The animal is gone, so the locks are released and polling stops without rescheduling.
        if (_animal == null || _animal.gameObject == null)
        {
            WaitedTooLong(null);
            return;
        }
        // Once the animal is running _action, polling stops. From then on GiveMedicine or the
        // animation timer carry the interaction.
        if (_animal.AnimalAI.CurrentAction == _action)
            return;

        timeOut += Time.deltaTime;
        // With a 60 fps frame time of about 0.017 s, this reaches 5 s after roughly 300 polls.
        if (timeOut >= maxTimeOut)
        {
            WaitedTooLong(_animal);
            _animal = null;
            Debug.LogError("Couldn't interact with animal, quitting interaction over time out");
        }
            
        // After a timeout, _animal is null, so the next poll takes the first branch and stops.
        Invoke(nameof(CheckIsFree), 0);
    }

    GameObject ObjectToGive()
    {
        // With an alternative object set, that object is detached and shown. This item is parented
        // under it at zero scale, so it travels along unseen while the alternative is what the
        // animal receives.
        if (alternativeObjectToGive)
        {
            alternativeObjectToGive.SetActive(true);
            alternativeObjectToGive.transform.parent = null;
            this.gameObject.transform.SetParent(alternativeObjectToGive.transform);
            this.gameObject.transform.localScale = Vector3.zero;
            return alternativeObjectToGive;
        }

        return this.gameObject;
    }

    private bool IsInRange(Transform animal)
    {
        // Only the player offset is flattened. The test passes when the animal's forward is within
        // 30 degrees of the player, a 60 degree cone in front of it.
        var dirToPlayer = _player.transform.position - animal.position;
        dirToPlayer.y = 0;
        return Vector3.Angle(animal.forward, dirToPlayer) < 30;
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        SetInteractionWithAnimal(interactable);
        
        base.ShowInteractInfoWithOtherObject(interactable);
    }

    protected virtual void SetInteractionWithAnimal(Interactable interactable)
    {
        // A non-animal focus clears _focusedAnimal, and that stops the per-frame checks in Update.
        _focusedAnimal = interactable as AnimalInteraction;
        if (_focusedAnimal == null) return;

        if (!ActionIsReadyToBePerformed())
            return;

        CheckApplyingAvailableness(_focusedAnimal);

        if (!TryGetInteractionType(InteractableTypes.Animal, out var animalInteraction))
            return;

        var animalType = _focusedAnimal.AnimalInfo.Type;

        // The checks run in order: busy gives yellow "can't do now", a horse not faced gives red
        // "go in front", a type outside the allowed list gives the not-for-this-animal message,
        // and otherwise the click is allowed.
        if (!_action.CanDoAction(_focusedAnimal.AnimalInfo.AnimalAI))
        {
            _isBusy = true;
            animalInteraction.SetInfo("", TranslationKeys.CantDoThisNow, Color.yellow);
            animalInteraction.ActionForbidden = true;
            return;
        }

        if (animalType == AnimalType.Horse)
        {
            _inRange = IsInRange(_focusedAnimal.transform);

            if (!_inRange)
            {
                animalInteraction.SetInfo("", TranslationKeys.GoInFrontOfAnimal, Color.red);
                animalInteraction.ActionForbidden = true;
                return;
            }
        }
            
        // An empty _onlyAnimalTypes list means every animal type is allowed.
        if (_onlyAnimalTypes.Count != 0 && !_onlyAnimalTypes.Contains(animalType))
        {
            NotForThisAnimalTooltip(animalInteraction, animalType);
            return;
        }
                
        animalInteraction.ActionForbidden = false;
        animalInteraction.SetInfo(TranslationKeys.Click, "", Color.green);
    }

    /// <summary>
    /// Virtual so derived items can show their own message for a disallowed animal type.
    /// </summary>
    protected virtual void NotForThisAnimalTooltip(Interaction interaction, AnimalType animalType)
    {
        interaction.SetInfo("", TranslationKeys.PuppiesAndKittensPurpose, Color.red);
        interaction.ActionForbidden = true;
    }

    private bool ActionIsReadyToBePerformed()
    {
        // _action is taken from _animalActionObj in Initialize. Without it nothing can be queued,
        // so the attempt is logged and refused.
        if (_action == null)
        {
            Debug.LogException(new System.Exception("Tried to perform GivableToAnimal, while it didn't initialize properly - _action null"), this);
            return false;
        }

        return true;
    }
}
