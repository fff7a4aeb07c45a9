/*
 * Holds an integer amount of water. A bottle adds water through Fill, and animals drink it through
 * the DoActions step sequence keyed on ActionIndex. UnableToUse marks the bowl unavailable to
 * animals: HideSelf sets it, and UnhideSelf clears it only for a bowl that has water, is not held
 * and sits within 0.15 units of height zero. Each frame, Update lerps the water mesh between its
 * empty and filled poses and copies the amount into the save info. Drinking runs by repeatedly
 * invoking WaterAnimal, and it is stopped by WaterAnimal itself, BreakAction or FinishWithAction.
 */
using UnityEngine;
using Zenject;

public class WaterBowl : Interactable, IUsableByAnimal, ISaveLoad
{
    [Inject] private readonly Logger _logger;
    [SerializeField] private Transform _waterObj = null;
    [SerializeField] private ParticleSystem _eatingParticle = null;
    [SerializeField] private GameObject _dropPos = null;

    /// <summary>
    /// Water units. Fill adds without a cap, and WaterAnimal keeps the amount at 0 or more.
    /// </summary>
    [SerializeField] protected int _water = 400;
	public int _maxWater = 400;
    [SerializeField] private Vector3 _defaultPos = Vector3.zero;
    [SerializeField] private Vector3 _filledPos = Vector3.zero;
    [SerializeField] private Vector3 _defaultScale = Vector3.zero;
    [SerializeField] private Vector3 _filledScale = Vector3.zero;

    private bool _drinking = false;
    protected SaveLoadInfo _saveLoadInfo = new SaveLoadInfo();
    /// <summary>
    /// Horizontal distance from the drinking animal's mouth to its body, less 20%, recorded in step
    /// 0 of DoActions.
    /// </summary>
    private float mouthBodyDistance;
    /// <summary>
    /// Flat unit direction from the bowl to the animal. It is recorded in step 2 and used in step 3
    /// to place the animal.
    /// </summary>
    private Vector3 directionToAnimal;
    protected Animator _animator;
    protected bool _isBeingFilled;



    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Thirst;
    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Randomly;
    public Transform TargetToLookAt { get; set; }
    public AnimalAI animal => Animal;
    public bool unableToUse => UnableToUse;
    public bool IsImportant { get; set; }

    public GameObject DropPosition => _dropPos;

    protected override void Initialize()
    {
        base.Initialize();

        // Starts unusable and lets UnhideSelf decide whether animals may be offered the bowl.
        UnableToUse = true;

        _animator = GetComponent<Animator>();
        TooltipsHandler.SetProgressBar((float)_water / (float)_maxWater);
        UnhideSelf();
    }
    protected override void OnEnable()
    {
        base.OnEnable();

        UnhideSelf();

        // Subscribed while enabled and unsubscribed in OnDisable, so projection events reach only
        // active bowls.
        _signalBus.Subscribe<OnChangeProjectionLocationEvent>(OnChangeProjectionLocation);
    }

    protected override void OnDisable()
    {
        HideSelf();

        _signalBus.Unsubscribe<OnChangeProjectionLocationEvent>(OnChangeProjectionLocation);

        base.OnDisable();
    }

    protected virtual void Update()
    {
        ChangeScaleOfFoodObj();
        // The save info is refreshed every frame, so PassSaveInfo returns the current amount.
        _saveLoadInfo.Int_1 = _water;

        ActualizeStatus();
    }

    private void ActualizeStatus()
    {
        var ratio = (float)_water / (float)_maxWater;
        SetStatus(Mathf.Lerp(0, 100, ratio));
    }

    public void HideSelf()
    {
        UnableToUse = true;
    }

    protected void UnhideSelf()
    {
        UnhideSelf(false);
    }

    /// <summary>
    /// Closes the animator's Open state, then makes the bowl usable again. It stays unusable if it
    /// is empty, if the player holds it and force is false, or if it sits more than 0.15 units
    /// above or below height zero.
    /// </summary>
    public void UnhideSelf(bool force = false)
    {
        if (_animator)
            _animator.SetBool("Open", false);

        if (_water <= 0 || (_player.HeldInteractable() == this && !force) || (transform.position.y > .15f || transform.position.y < -0.15f))
            return;

        UnableToUse = false;
    }

    /// <summary>
    /// Runs every 0.3 s after a 0.2 s delay. Each call passes 1 to the animal's Thirst status and
    /// takes one unit of water, so 400 units last 120 s. Once thirst reaches 99 or the bowl is
    /// empty, it stops the particle, moves the animal to step 4 and cancels the repeat.
    /// </summary>
    protected void WaterAnimal()
    {
        Animal.AnimalInfo.InternalState.ModifyStatus(1f, 0f, AnimalNeedType.Thirst);

        if (!_eatingParticle.isPlaying && _water > 0)
        {
            _eatingParticle.Play();
        }

        _water--;
        TooltipsHandler.SetProgressBar((float)_water / (float)_maxWater);

        if (_water <= 0)
        {
            _eatingParticle.Stop();
            _water = 0;
            HideSelf();
        }
        if (Animal.AnimalInfo.InternalState.Thirst >= 99f || _water <= 0)
        {
            _drinking = false;
            _eatingParticle.Stop();
            Animal.ActionIndex++;
            this.CancelInvoke("WaterAnimal");
        }
    }

    private void ChangeScaleOfFoodObj()
    {
        _waterObj.localPosition = Vector3.Lerp(_defaultPos, _filledPos, (float)_water / (float)_maxWater);
        _waterObj.localScale = Vector3.Lerp(_defaultScale, _filledScale, (float)_water / (float)_maxWater);
    }

    /// <summary>
    /// Hides the bowl from animals while water is poured in and restarts a 2 s timer, so UnhideSelf
    /// runs 2 s after the last Fill call.
    /// </summary>
    public virtual void Fill(int value)
    {
        _water += value;
        TooltipsHandler.SetProgressBar((float)_water / (float)_maxWater, show: true);
        HideSelf();

        _signalBus.Fire(new SetAdditionalStatusEvent { Value = _water, MaxValue = _maxWater, Target = transform });

        if (_animator)
            _animator.SetBool("Open", true);

        CancelInvoke("UnhideSelf");
        Invoke("UnhideSelf", 2.0f);
    }

    SaveLoadInfo ISaveLoad.PassSaveInfo()
    {
        return _saveLoadInfo;
    }

    /// <summary>
    /// Loads the saved amount as it is; the visuals and the save info follow on the next Update.
    /// </summary>
    public virtual void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _water = saveLoadInfo.Int_1;
    }

    public void InteractionStarted(Transform objectToInteractWith)
    {
        _logger.Log(LogType.Log, "Water Bowl", this, $"Interaction between {transform.name} and {objectToInteractWith.name} STARTED (Water amount: {_water})");
    }

    public void InteractionFinished(Transform objectToInteractWith)
    {
        // Counts as filled from 80% of capacity: with a maximum of 400, 320 units or more fire
        // WaterBowlFilled.
        if (_water >= _maxWater - (_maxWater * 0.2f))
        {
            _signalBus.Fire(new PassActionEvent { Action = PlayerAction.WaterBowlFilled });
        }

        _logger.Log(LogType.Log, "Water Bowl", this, $"Interaction between {transform.name} and {objectToInteractWith.name} FINISHED (Water amount: {_water})");
    }

    public virtual bool IsFull()
    {
        // Uses exact equality, so an amount above _maxWater does not count as full.
        return _water == _maxWater;
    }

    public virtual bool CanBeFilled()
    {
        return !IsFull() && !InUse;
    }

    public void IsBeingFilled(bool isBeingFilled)
    {
        _isBeingFilled = isBeingFilled;
    }

    /// <summary>
    /// Moves the animal through five steps and returns true only when the last one finishes. The
    /// steps are: 0 walk to the bowl (stop distance 0.8 for dogs, 0.3 otherwise), 1 turn to it, 2
    /// start the drinking animation, 3 drink, 4 stop drinking. Each step advances by incrementing
    /// ActionIndex once its behaviour call succeeds.
    /// </summary>
    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        switch (animalAi.ActionIndex)
        {
            case 0:
                if (animalBehaviour.GoToTarget(animalAi.AnimalInfo.Type == AnimalType.Dog ? 0.8f : 0.3f, false, this.gameObject.transform))
                {
                    var within = animalAi.AnimalInfo.Mouth.position;
                    within.y = animalAi.transform.position.y;
                    mouthBodyDistance = Vector3.Distance(within, animalAi.transform.position);
                    // Example: a mouth 0.5 units from the body gives a recorded distance of 0.4.
                    mouthBodyDistance -= mouthBodyDistance * 0.2f;
                    animalAi.ActionIndex++;
                }
                break;
            case 1:
                if (animalBehaviour.RotateToTarget(this.gameObject.transform))
                {
                    animalAi.ActionIndex++;
                }
                break;
            case 2:
                LookAtTarget = LookingAtTarget.Always;
                TargetToLookAt = this.transform;
                if (animalBehaviour.StartEatingDrinking())
                {
                    Animal = animalAi;
                    animalAi.ActionIndex++;
                    CurrentlyUsed = true;
                    Vector3 animalPosition = transform.position;
                    animalPosition.y = animalBehaviour.transform.position.y;
                    directionToAnimal = (animalBehaviour.transform.position - animalPosition).normalized;
                }
                break;
            case 3:
                if (animalBehaviour.Drink())
                {
                    // Keeps the body at that distance from the bowl, along the recorded direction,
                    // while facing the bowl.
                    animalBehaviour.ForceMoveToPoint(transform.position + directionToAnimal * mouthBodyDistance, 3f);
                    animalBehaviour.RotateToTarget(this.gameObject.transform);
                    if (animalAi.AnimalInfo.InternalState.Thirst < 99f && _water > 0)
                    {
                        InUse = true;
                        Pickable = false;
                        // _drinking stops later frames from starting a second repeating
                        // WaterAnimal call.
                        if (!_drinking)
                        {
                            _drinking = true;
                            this.InvokeRepeating("WaterAnimal", 0.2f, 0.3f);
                        }
                    }
                    else
                    {
                        animalAi.ActionIndex++;
                    }
                }
                break;
            case 4:
                // Frees the bowl for pickup and for other users before waiting for the stop
                // animation to finish.
                InUse = false;
                Pickable = true;
                LookAtTarget = LookingAtTarget.Randomly;
                TargetToLookAt = null;
                if (animalBehaviour.StopEatingDrinking())
                {
                    // Thirst above 80 after drinking counts as the animal being watered.
                    if(Animal.AnimalInfo.InternalState.Thirst > 80f)
                    {
                        _signalBus.Fire(new PassActionEvent { Action = PlayerAction.AnimalWatered });
                    }

                    return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Called when the action is interrupted; returning true releases the animal. Missing
    /// references end the action at once. Step 3 cancels drinking and then, like step 4, waits
    /// until StopEatingDrinking succeeds. Steps before drinking end immediately.
    /// </summary>
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalAi == null || _eatingParticle == null || _signalBus == null)
        {
            if(animalBehaviour != null)
            {
                animalBehaviour.StopEatingDrinking();
            }
            return true;
        }
        if(animalBehaviour == null)
        {
            return true;
        }

        if (animalAi.ActionIndex == 3) // DRINKING
        {
            this.CancelInvoke("WaterAnimal");
            _eatingParticle.Stop();
            if (animalBehaviour.StopEatingDrinking())
            {
                if (animalAi.AnimalInfo.InternalState.Thirst > 80f)
                {
                    _signalBus.Fire(new PassActionEvent { Action = PlayerAction.AnimalWatered });
                }

                return true;
            }
            return false;
        }
        else if (animalAi.ActionIndex == 4)
        {
            if (animalBehaviour.StopEatingDrinking())
            {
                if (animalAi.AnimalInfo.InternalState.Thirst > 80f)
                {
                    _signalBus.Fire(new PassActionEvent { Action = PlayerAction.AnimalWatered });
                }

                return true;
            }
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Resets every use flag and the drinking repeat, and makes the bowl usable again if UnhideSelf
    /// allows it. It also refreshes the info if the player is looking at the bowl.
    /// </summary>
    public void FinishWithAction()
    {
        LookAtTarget = LookingAtTarget.Randomly;
        TargetToLookAt = null;
        UnhideSelf();
        Animal = null;
        InUse = false;
        Pickable = true;
        _drinking = false;
        CurrentlyUsed = false;
        this.CancelInvoke("WaterAnimal");
        _eatingParticle.Stop();

        if (_player.FocusedInteractable() == this)
        {
            ShowInfo();
        }
    }

    public virtual int GetAmount()
    {
        return _water;
    }

    public virtual int GetMaxAmount()
    {
        return _maxWater;
    }

    public AnimalInfo GetAnimal()
    {
        if (Animal == null)
        {
            return null;
        }
        else
        {
            return Animal.AnimalInfo;
        }
    }

    /// <summary>
    /// The water mesh moves to the Held Object layer while carried and back to Default on drop.
    /// </summary>
    public override void OnPickUp()
    {
        base.OnPickUp();

        HideSelf();
        _waterObj.gameObject.layer = LayerMask.NameToLayer("Held Object");
    }

    public override void OnDrop()
    {
        base.OnDrop();
        // The bowl becomes usable 1.5 s after being put down, if UnhideSelf's checks pass.
        Invoke("UnhideSelf", 1.5f);
        _waterObj.gameObject.layer = LayerMask.NameToLayer("Default");
    }

    /// <summary>
    /// Animals can choose this bowl only when it has water.
    /// </summary>
    public bool CanDoAction(AnimalAI animalAi)
    {
        Debug.Log($"Miska: {name}, _water > 0: { _water > 0}");
        return _water > 0;
    }

    public void OnStartAction(AnimalAI animalAi)
    {

    }

    public override void EndProjecting(bool dropped = true)
    {
        HideInfo();

        base.EndProjecting(dropped);
    }

    /// <summary>
    /// Acts only while the bowl is held and being projected. Cage locations clear the warning, and
    /// any other location shows a red PlaceInCage warning.
    /// </summary>
    private void OnChangeProjectionLocation(OnChangeProjectionLocationEvent myEvent)
    {
        if (!IsHeld())
        {
            return;
        }

        if (!_player.IsProjecting())
        {
            return;
        }

        _signalBus.Fire(new UseHologramTooltipTargetEvent());

        if (myEvent.NewLocation == LocationType.DogCage || myEvent.NewLocation == LocationType.CatCage || myEvent.NewLocation == LocationType.KittyCage || myEvent.NewLocation == LocationType.PuppyCage)
        {
            TooltipsHandler.ShowInfo(TooltipType.Warning, "", new Color());
        }
        else
        {
            TooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.PlaceInCage, Color.red);
        }
    }

    /// <summary>
    /// True only for a bowl that is not yet full and whose next value units reach or pass capacity:
    /// 399 + 1 gives true, 390 + 1 gives false, and 400 gives false.
    /// </summary>
    public virtual bool WillBeFilled(int value)
    {
        if (_water == _maxWater)
        {
            return false;
        }

        if (_water + value >= _maxWater)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
