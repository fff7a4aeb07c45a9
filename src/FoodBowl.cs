/*
 * Models a food bowl that the player fills and that animals eat from, feeding one animal at a time
 * through a step-by-step routine. The animal AI calls DoActions each tick, which branches on the
 * animal's ActionIndex: approach, turn, start eating, eat, then stop. While the animal eats,
 * FeedAnimal runs on a repeating timer and moves one unit of food per call into the animal's
 * hunger, advancing ActionIndex when it is done. Pouring arrives through Fill, one unit per call,
 * and each pour briefly makes the bowl unusable. Every frame the food amount drives the visual
 * fill level, the status percentage and the save record.
 */
using System;
using UnityEngine;
using Zenject;

public class FoodBowl : Interactable, IUsableByAnimal, ISaveLoad
{
    [Inject] private readonly FoodDatabase _foodDatabase;
    [Inject] private readonly Logger _logger;

    /// <summary>
    /// Set by the pack that last poured into the bowl, or by LoadInfo; CanDoAction matches it
    /// against the animal's species.
    /// </summary>
    [HideInInspector] public FoodType FoodType;
    [SerializeField] private Transform _foodObj;
    [SerializeField] private ParticleSystem _eatingParticle;
    [SerializeField] private GameObject _dropPos;

    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    /// <summary>
    /// HideSelf sets this flag, and UnhideSelf clears it only when all of its checks pass.
    /// </summary>
    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public bool NotInterruptible { get; set; }
    public virtual bool CurrentlyUsed { get; set; }
    public Transform TargetToLookAt { get; set; }
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Randomly;
    public bool IsImportant { get; set; }
    public GameObject DropPosition => _dropPos;
    /// <summary>
    /// Denominator for every fill ratio below (status, food mesh, progress bar); only an amount of
    /// exactly this value counts as full.
    /// </summary>
    public int _maxFoodAmount = 400;

    /// <summary>
    /// Current units of food: FeedAnimal removes one per bite and Fill adds the poured value.
    /// </summary>
    [SerializeField] protected int _foodAmount = 400;
    /// <summary>
    /// These four fields are the lerp endpoints for the food mesh: the default pose at zero food
    /// and the filled pose at max food.
    /// </summary>
    [SerializeField] private Vector3 _defaultPos = Vector3.zero;
    [SerializeField] private Vector3 _defaultScale = Vector3.zero;
    [SerializeField] private Vector3 _filledPos = Vector3.zero;
    [SerializeField] private Vector3 _filledScale = Vector3.zero;

    /// <summary>
    /// True while the FeedAnimal timer runs, so step 3 of DoActions starts that timer only once.
    /// </summary>
    protected bool _feeding;
    /// <summary>
    /// Becomes true five seconds after veterinary food is first eaten, and FinishWithAction applies
    /// the medicine only when it is set.
    /// </summary>
    private bool _healAnimal;
    /// <summary>
    /// Horizontal mouth-to-body distance of the current animal, reduced by 20%, measured in step 0
    /// and used in step 3.
    /// </summary>
    protected float _mouthBodyDistance;
    private Vector3 _directionToAnimal;
    protected Animator _animator;
    protected bool _isBeingFilled;
    /// <summary>
    /// Update refreshes this record every frame and PassSaveInfo hands it out.
    /// </summary>
    protected SaveLoadInfo _saveLoadInfo = new();

    protected override void Initialize()
    {
        // The bowl starts unusable; the following UnhideSelf clears the flag only if the bowl has
        // food, is not held and sits near floor height.
        UnableToUse = true;
        UnhideSelf();

        _animator = GetComponent<Animator>();

        // Places the food mesh before the first Update, so a preset amount shows at once.
        ChangeScaleOfFoodObj();
        
        base.Initialize();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        
        UnhideSelf();

        // OnDisable unsubscribes, so each enable adds exactly one subscription.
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

        // Mirrors the amount and food type into the save record every frame, so PassSaveInfo needs
        // no refresh of its own.
        _saveLoadInfo.Int_1 = _foodAmount;
        _saveLoadInfo.Int_2 = (int)FoodType;

        ActualizeStatus();
    }

    /// <summary>
    /// Mathf.Lerp clamps its factor, so 200 of 400 gives 50 and any amount above max gives 100.
    /// </summary>
    private void ActualizeStatus() =>
        SetStatus(Mathf.Lerp(0f, 100f, (float)_foodAmount / _maxFoodAmount));

    public void HideSelf()
    {
        UnableToUse = true;
    }

    /// <summary>
    /// Parameterless overload used by Initialize, OnEnable and FinishWithAction; it never forces.
    /// </summary>
    protected void UnhideSelf() => UnhideSelf(false);

    public void UnhideSelf(bool force = false)
    {
        // The lid animation is closed on every call, even when the checks below keep the bowl
        // unusable.
        if (_animator)
            _animator.SetBool("Open", false);
        
        // The bowl stays unusable while it is empty, while the player holds it (unless forced), or
        // while its height lies outside -0.15 to 0.15.
        if (_foodAmount <= 0 || (_player.HeldInteractable() == this && !force) || transform.position.y > 0.15f ||
            transform.position.y < -0.15f)
            return;

        UnableToUse = false;
    }

    /// <summary>
    /// Dogs and puppies accept only the three dog food levels, cats and kittens only the three cat
    /// food levels, and horses only horse food. Other animal types pass the species check, after
    /// which the bowl only needs to hold food.
    /// </summary>
    public virtual bool CanDoAction(AnimalAI animalAi)
    {
        if ((animalAi.AnimalInfo.Type == AnimalType.Dog || animalAi.AnimalInfo.Type == AnimalType.Puppy) &&
            FoodType != FoodType.DogFoodLvl1 && FoodType != FoodType.DogFoodLvl2 && FoodType != FoodType.DogFoodLvl3)
        {
            return false;
        }

        if ((animalAi.AnimalInfo.Type == AnimalType.Cat || animalAi.AnimalInfo.Type == AnimalType.Kitten) && 
            FoodType != FoodType.CatFoodLvl1 && FoodType != FoodType.CatFoodLvl2 && FoodType != FoodType.CatFoodLvl3)
        {
            return false;
        }

        if (animalAi.AnimalInfo.Type == AnimalType.Horse && FoodType != FoodType.HorseFood)
        {
            return false;
        }
        
        return _foodAmount > 0;
    }

    public virtual void OnStartAction(AnimalAI animalAi) { }

    public void InteractionStarted(Transform objectToInteractWith)
    {
        _logger.Log(
            LogType.Log,
            "Food Bowl",
            this,
            $"Interaction between {transform.name} and {objectToInteractWith.name} STARTED (Food amount: {_foodAmount})");
    }

    public void InteractionFinished(Transform objectToInteractWith)
    {
        // Reports the bowl as filled when amount >= max minus 20% of the amount. With max 400 this
        // solves to amount >= 333.3, so 334 or more units counts.
        if (_foodAmount >= _maxFoodAmount - _foodAmount * 0.2f)
        {
            _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.FoodBowlFilled });
        }

        _logger.Log(
            LogType.Log,
            "Food Bowl",
            this,
            $"Interaction between {transform.name} and {objectToInteractWith.name} FINISHED (Food amount: {_foodAmount})");
    }

    public virtual bool IsFull()
    {
        // Exact equality: an amount above max does not count as full here.
        return (_foodAmount == _maxFoodAmount);
    }

    /// <summary>
    /// Also false while an animal is eating (InUse), so a pack cannot pour into an occupied bowl.
    /// </summary>
    public bool CanBeFilled => !IsFull() && !InUse;

    /// <summary>
    /// Started by InvokeRepeating in DoActions step 3: the first call comes after 0.2 s and the
    /// rest every 0.3 s, one bite each. An uninterrupted run of 400 bites would take about 120 s.
    /// </summary>
    private void FeedAnimal()
    {
        // The hunger gained per bite depends on the food type and is looked up in the database.
        var hungerAmount = _foodDatabase.GetAmountOfBites(FoodType);

        Animal.AnimalInfo.InternalState.ModifyStatus(hungerAmount, 0, AnimalNeedType.Hunger, false);
        
        if (_eatingParticle != null && !_eatingParticle.isPlaying && _foodAmount > 0) 
            _eatingParticle.Play();
        
        // Starts a one-off five-second timer when vet food is first eaten; the _healAnimal and
        // IsInvoking checks keep later bites from restarting it.
        if (FoodType == FoodType.VeterinaryFood && !_healAnimal && !IsInvoking(nameof(CanNowHealAnimal)) && FoodType == FoodType.VeterinaryFood)
            Invoke(nameof(CanNowHealAnimal), 5f);

        _foodAmount--;

        if (_foodAmount <= 0)
        {
            // Clamps to zero, hides the bowl from animals and stops the particles once the food
            // runs out.
            _foodAmount = 0;

            HideSelf();
            
            if (_eatingParticle != null)
                _eatingParticle.Stop();
        }

        // Ending here moves ActionIndex from 3 to 4, so the next DoActions call runs the cleanup
        // step; cancelling the invoke stops further bites.
        if (Animal.AnimalInfo.InternalState.Hunger >= 99 || _foodAmount <= 0)
        {
            _feeding = false;

            Animal.ActionIndex++;

            CancelInvoke(nameof(FeedAnimal));

            if (_eatingParticle != null)
                _eatingParticle.Stop();
        }
    }

    private void ChangeScaleOfFoodObj()
    {
        // Lerp clamps, so 100 of 400 places the food mesh a quarter of the way from the default
        // pose to the filled pose.
        _foodObj.localPosition = Vector3.Lerp(_defaultPos, _filledPos, (float)_foodAmount / _maxFoodAmount);
        _foodObj.localScale = Vector3.Lerp(_defaultScale, _filledScale, (float)_foodAmount / _maxFoodAmount);
    }

    /// <summary>
    /// Adds the poured units without clamping; the pack calls this with 1 per pour tick.
    /// </summary>
    public virtual void Fill(int value)
    {
        _foodAmount += value;
        
        TooltipsHandler.SetProgressBar((float)_foodAmount / (float)_maxFoodAmount, true);

        _signalBus.Fire(new SetAdditionalStatusEvent()
        {
            Value = _foodAmount,
            MaxValue = _maxFoodAmount,
            Target = transform
        });

        if (_animator)
            _animator.SetBool("Open", true);

        // Each fill makes the bowl unusable and restarts the 2 s unhide timer, so during a steady
        // pour animals cannot use it until 2 s after the last unit.
        HideSelf();
        CancelInvoke(nameof(UnhideSelf));
        Invoke(nameof(UnhideSelf), 2f);
    }

    /// <summary>
    /// Called when a different food type is poured in, so the old food is dropped rather than
    /// mixed.
    /// </summary>
    public virtual void ResetFillAmount()
    {
        _foodAmount = 0;
    }

    SaveLoadInfo ISaveLoad.PassSaveInfo()
    {
        return _saveLoadInfo;
    }

    public virtual void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        // Reads the same slots that Update writes: Int_1 holds the amount and Int_2 the food type.
        _foodAmount = saveLoadInfo.Int_1;
        FoodType = (FoodType)saveLoadInfo.Int_2;
    }

    public virtual bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Each step advances animalAi.ActionIndex once its behaviour call reports done. The method
        // returns false while in progress and true only when step 4 finishes.
        switch (animalAi.ActionIndex)
        {
            case 0:

                var distance = 0f;

                // Stopping distance per species; horses and other types keep 0.
                switch (animalAi.AnimalInfo.Type)
                {
                    case AnimalType.Cat:
                        distance = 0.3f;
                        break;

                    case AnimalType.Dog:
                        distance = 0.7f;
                        break;

                    case AnimalType.Puppy:
                        distance = 0.55f;
                        break;
                    
                    case AnimalType.Kitten:
                        distance = 0.3f;
                        break;
                }
                
                
                if (animalBehaviour.GoToTarget(distance, false, gameObject.transform, true))
                {
                    // Flattening the mouth to body height measures only the horizontal offset.
                    // Removing 20% of it (0.5 becomes 0.4) sets the spacing used in step 3.
                    var mouthPos = animalAi.AnimalInfo.Mouth.position;
                    mouthPos.y = animalAi.transform.position.y;

                    _mouthBodyDistance = Vector3.Distance(mouthPos, animalAi.transform.position);
                    _mouthBodyDistance -= _mouthBodyDistance * 0.2f;

                    animalAi.ActionIndex++;
                }

                break;


            case 1:

                if (animalBehaviour.RotateToTarget(gameObject.transform))
                {
                    animalAi.ActionIndex++;
                }
                break;


            case 2:

                LookAtTarget = LookingAtTarget.Always;

                TargetToLookAt = transform;

                if (animalBehaviour.StartEatingDrinking())
                {
                    // Recording the animal here gives FeedAnimal and FinishWithAction the animal
                    // to act on.
                    CurrentlyUsed = true;

                    Animal = animalAi;

                    animalAi.ActionIndex++;

                    var foodPos = transform.position;
                    foodPos.y = animalBehaviour.transform.position.y;

                    // Horizontal unit vector from the bowl toward the animal, reused in step 3.
                    _directionToAnimal = (animalBehaviour.transform.position - foodPos).normalized;
                }
                break;


            case 3:

                if (animalBehaviour.Eat())
                {
                    // Cats and dogs are pushed to a point at the reduced mouth distance out from
                    // the bowl along that direction, which puts the mouth near the bowl.
                    if (animalAi.AnimalInfo.Type == AnimalType.Cat || animalAi.AnimalInfo.Type == AnimalType.Dog) 
                        animalBehaviour.ForceMoveToPoint(transform.position + _directionToAnimal * _mouthBodyDistance, 3f);

                    animalBehaviour.RotateToTarget(gameObject.transform, 0f, 0f);

                    // InUse and Pickable block pouring and pickup while the animal eats. Once the
                    // animal is nearly full or the bowl is empty, the else branch advances to step
                    // 4; FeedAnimal can also advance it.
                    if (animalAi.AnimalInfo.InternalState.Hunger < 99 && _foodAmount > 0)
                    {
                        InUse = true;
                        Pickable = false;

                        if (!_feeding)
                        {
                            _feeding = true;
                            InvokeRepeating(nameof(FeedAnimal), .2f, .3f);
                        }
                    }
                    else
                    {
                        animalAi.ActionIndex++;
                    }
                }

                break;


            case 4:

                InUse = false;
                Pickable = true;
                LookAtTarget = LookingAtTarget.Randomly;
                TargetToLookAt = null;

                if (animalBehaviour.StopEatingDrinking())
                {
                    // AnimalFed is reported only if the animal's hunger ended above 80.
                    if (Animal.AnimalInfo.InternalState.Hunger > 80)
                    {
                        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.AnimalFed });
                    }

                    return true;
                }

                break;

            default:

                break;
        }

        return false;
    }

    /// <summary>
    /// Called on interruption. At step 3 the bite timer and particles stop first, and at steps 3
    /// and 4 StopEatingDrinking decides whether the break is complete. Earlier steps have nothing
    /// to undo and return true at once.
    /// </summary>
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalAi.ActionIndex == 3)
        {
            CancelInvoke(nameof(FeedAnimal));

            if (_eatingParticle != null)
                _eatingParticle.Stop();

            if (animalBehaviour.StopEatingDrinking())
            {
                if (animalAi.AnimalInfo.InternalState.Hunger > 80)
                {
                    _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.AnimalFed });
                }

                return true;
            }

            return false;
        }

        if (animalAi.ActionIndex == 4)
        {
            if (animalBehaviour.StopEatingDrinking())
            {
                if (animalAi.AnimalInfo.InternalState.Hunger > 80)
                {
                    _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.AnimalFed });
                }

                return true;
            }

            return false;
        }

        return true;
    }

    public virtual void FinishWithAction()
    {
        // Vet food heals only if the five-second timer from FeedAnimal has elapsed. The timer and
        // flag are then reset for the next animal.
        if (FoodType == FoodType.VeterinaryFood && _healAnimal)
        {
            Animal.AnimalInfo.DiseasesController.ApplyMedicine(Medicine.VeterinaryFood, true);
            print(Medicine.VeterinaryFood);
        }
        
        CancelInvoke(nameof(CanNowHealAnimal));
        _healAnimal = false;
        
        LookAtTarget = LookingAtTarget.Randomly;
        TargetToLookAt = null;
        // Returns the bowl to animals if it still has food and sits at floor height.
        UnhideSelf();
        
        Animal = null;
        InUse = false;

        TooltipsHandler.SetProgressBar((float)_foodAmount / (float)_maxFoodAmount, false);
        
        Pickable = true;
        _feeding = false;

        CurrentlyUsed = false;
        
        // Refreshes the tooltip if the player is still looking at this bowl.
        if (_player.FocusedInteractable() == this) 
            ShowInfo();

        CancelInvoke(nameof(FeedAnimal));

        if (_eatingParticle != null)
            _eatingParticle.Stop();
    }

    public virtual int GetAmount()
    {
        return _foodAmount;
    }

    public virtual int GetMaxAmount()
    {
        return _maxFoodAmount;
    }

    public void CanNowHealAnimal()
    {
        _healAnimal = true;
    }

    public AnimalInfo GetAnimal()
    {
        return Animal == null ? null : Animal.AnimalInfo;
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
        // A picked-up bowl becomes unusable, and OnDrop restores it after 1.5 s through
        // UnhideSelf.
        HideSelf();
    }

    public override void OnDrop()
    {
        base.OnDrop();
        Invoke(nameof(UnhideSelf), 1.5f); // In case the animal is already there
    }

    public override void EndProjecting(bool dropped = true)
    {
        // Only a held bowl hides its info when projection ends.
        if (!IsHeld()) return;

        HideInfo();

        base.EndProjecting(dropped);
    }

    public override void ShowInfo()
    {
        TooltipsHandler.SetProgressBar((float)_foodAmount / (float)_maxFoodAmount, true);

        // Labels the bowl with its species and level from the database; vet food gets a separate
        // label.
        if (FoodType != FoodType.Invalid)
        {
            if (_foodDatabase.IsFoodForCat(FoodType))
            {
                TooltipsHandler.SetWarningOnOver($"{Translate(TranslationKeys.CatFoodLvl)} {_foodDatabase.GetLevel(FoodType)}");
            }
            else if (_foodDatabase.IsFoodForDog(FoodType))
            {
                TooltipsHandler.SetWarningOnOver($"{Translate(TranslationKeys.DogFoodLvl)} {_foodDatabase.GetLevel(FoodType)}");
            }
            else if (_foodDatabase.IsFoodForHorse(FoodType))
            {
                TooltipsHandler.SetWarningOnOver($"{Translate(TranslationKeys.HorseFoodLvl)} {_foodDatabase.GetLevel(FoodType)}");
            }
        }

        if (FoodType is FoodType.VeterinaryFood)
        {
            TooltipsHandler.SetWarningOnOver(Translate(TranslationKeys.VetFood));
        }
        
        base.ShowInfo();
        
    }

    /// <summary>
    /// Runs only while the bowl is held. Projecting over any of the four cage locations clears the
    /// warning, and anywhere else shows a red place-in-cage warning.
    /// </summary>
    private void OnChangeProjectionLocation(OnChangeProjectionLocationEvent myEvent)
    {
        if (!IsHeld()) return;

        _signalBus.Fire(new UseHologramTooltipTargetEvent());

        var location = myEvent.NewLocation;

        if
        (
            location == LocationType.CatCage ||
            location == LocationType.DogCage ||
            location == LocationType.PuppyCage ||
            location == LocationType.KittyCage
        )
        {
            TooltipsHandler.ShowInfo(TooltipType.Warning, "");

            return;
        }

        TooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.PlaceInCage, Color.red);
    }

    public void IsBeingFilled(bool isBeingFilled)
    {
        _isBeingFilled = isBeingFilled;
    }

    /// <summary>
    /// True only when this pour completes the bowl: with max 400, 399 + 1 gives true, while a bowl
    /// already at 400 gives false, as does 300 + 1.
    /// </summary>
    public virtual bool WillBeFilled(int value)
    {
        if (_foodAmount == _maxFoodAmount)
        {
            return false;
        }

        if (_foodAmount + value >= _maxFoodAmount)
        {
            return true;
        }

        return false;
    }

    private string Translate(string translationKey)
    {
        // Looks up the localized text through I2 Localization with right-to-left fixing enabled.
        return I2.Loc.LocalizationManager.GetTranslation(translationKey, fixForRTL: true, 0, true, false, null, null, true);
    }
}
