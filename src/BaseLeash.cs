/*
 * Leads a bound animal behind the player. Bind switches off the animal's AI, limits its NavMesh
 * agent to NavMeshLayer and registers the leash as equipment, after which Update calls OnTick
 * every frame to steer the animal toward the player. UnBind is refused outside a permitted
 * location unless forced; it reverses binding, lets the animal try to attach to a cage or washing
 * module, and then OnUnbound clears Animal. _animalBound and Animal are the shared state: save
 * data stores both, LoadInfo restores them without binding, and Bind runs once
 * LoadingCompletedEvent arrives. While bound, a one-second CheckWalkTime loop counts time spent on
 * the leash.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

public class BaseLeash: Interactable, ISaveLoad
{
    public bool NotInterruptible { get; set; } = true;

    public bool IsImportant { get; set; } = true;

    public virtual LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Randomly;

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }

    public ImpatienceThreshold ImpatienceThreshold { get; set; }

    public bool UnableToUse { get; set; }

    public bool CurrentlyUsed { get; set; }

    public AnimalAI Animal { get; set; }
    public Transform TargetToLookAt { get; set; }

    /// <summary>
    /// Distance at which the animal stops approaching the player; it is also the base of the speed
    /// margin in DoActions.
    /// </summary>
    [SerializeField]
    protected float _startWalkingDistance = 1f;
    /// <summary>
    /// Past this distance GoToTarget makes the animal run, and SpeedAccordingToDistance reaches
    /// _maxSpeed.
    /// </summary>
    [SerializeField]
    protected float _maxDistance = 5f;
    [SerializeField]
    protected float _maxRunningDistance = 5f;
    [SerializeField]
    protected float _maxSpeed = 3f;


    [Inject]
    private readonly MyAnimalsDataBase _animalsDataBase;

    /// <summary>
    /// Seconds counted by CheckWalkTime; reset by Bind and when a walk ends.
    /// </summary>
    private float _timeOnLeash;

    /// <summary>
    /// True from Bind until UnBind. It is saved in Int_1, keeps the CheckWalkTime loop going and
    /// allows clicks on vehicles and carriers.
    /// </summary>
    protected bool _animalBound = false;

    protected override void Initialize()
    {
        base.Initialize();
        // A leash spawned below ground is lifted to y = 0, keeping x and z.
        if (transform.position.y < 0)
        {
            transform.position = new Vector3(
                transform.position.x,
                0f,
                transform.position.z
            );
        }
    }

    public virtual void TakeAnimalFromCarrier(Interactable focusedInteractable)
    { }

    public virtual void UseVehicle(Vehicle vehicle)
    { }

    public virtual void PassAnimalToCarrier(Interactable focusedInteractable)
    { }

    public virtual void UseAnimal()
    { }

    #region Signals

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribed only while enabled, so a leash that is disabled when loading completes is not
        // rebound by this handler.
        _signalBus.Subscribe<LoadingCompletedEvent>(HandleFinishedLoading);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _signalBus.Unsubscribe<LoadingCompletedEvent>(HandleFinishedLoading);
    }

    #endregion

    private void HandleFinishedLoading(LoadingCompletedEvent obj)
    {
        // Completes a binding restored by LoadInfo, which sets Animal and _animalBound but leaves
        // Bind until loading is finished.
        if (!_animalBound) return;
        if (Animal == null) return;
        Bind(Animal.AnimalInfo);
    }

    protected void Update()
    {
        if (Animal == null)
        {
            return;
        }
        
        // OnTick, and through it GoToTarget, runs every frame for as long as an animal is
        // attached.
        OnTick(Animal.Behaviour, Animal);
    }

    #region Overridable_Functions

    public virtual bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }

    public virtual void OnBound(AnimalAI animalAi)
    {
        Animal = animalAi;
        // The area mask is a bit field: area index 3 gives mask 1 << 3 = 8, so the agent can path
        // only over that one area type.
        var navMeshId = NavMesh.GetAreaFromName(NavMeshLayer);
        var navMeshLayer = 1 << navMeshId;
        animalAi.Behaviour.GetAgent().areaMask = navMeshLayer;
        _signalBus.Fire<ToggleAnimalAgentEvent>(new ToggleAnimalAgentEvent(){AnimalInfo = animalAi.AnimalInfo, Toggle = true});

        // An agent off the NavMesh is moved to the nearest point of the allowed area within 10
        // units; if none is found it stays where it is.
        if (!animalAi.Behaviour.GetAgent().isOnNavMesh)
        {
            if (NavMesh.SamplePosition(Animal.transform.position, out var hit, 10f, navMeshLayer))
            {
                animalAi.Behaviour.transform.position = hit.position;
            }
        }
    }

    public virtual void OnTick(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        GoToTarget(animalBehaviour, animalAi);
    }

    protected virtual string NavMeshLayer => Constants.NavMeshWalkableLayer;

    public virtual bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Speed grows with distance from the player, starting 0.6 units beyond
        // _startWalkingDistance.
        animalBehaviour.GoToTarget(_startWalkingDistance, false, _player.transform, false, false, SpeedAccordingToDistance(_player.transform.position, _startWalkingDistance + 0.6f));
        return false;
    }

    protected float SpeedAccordingToDistance(Vector3 target, float margin = 0f)
    {
        // Example with margin 1.6, _maxDistance 5 and _maxSpeed 3: at distance 3.3, InverseLerp
        // gives (3.3 - 1.6) / 3.4 = 0.5, so the speed is 1.5; anything at 1.6 or closer gives 0
        // and anything at 5 or farther gives 3.
        var dist = Vector3.Distance(Animal.transform.position, target);
        return Mathf.Lerp(0f, _maxSpeed, Mathf.InverseLerp(margin, _maxDistance, dist));
    }
    
    public virtual bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // A missing behaviour always breaks the action; otherwise the action breaks when
        // GoToTarget toward the animal's own transform returns false.
        if (animalBehaviour == null) return true;
        return !animalBehaviour.GoToTarget(_startWalkingDistance, false, animalBehaviour.Animal.transform, true, true, -1f);
    }

    public virtual void OnUnbound()
    {
        if (Animal != null)
        {
            _signalBus.Fire<AnimalUnboundFromLeashEvent>(new AnimalUnboundFromLeashEvent(){AnimalInfo = Animal.AnimalInfo});

            // Impatience is reset to 0 and the default walkable area mask replaces the one OnBound
            // set.
            Animal.AnimalInfo.InternalState.SetState(0f, AnimalNeedType.Impatience);
            Animal.Behaviour.GetAgent().areaMask = 1 << NavMesh.GetAreaFromName(Constants.NavMeshWalkableLayer);
        }

        // Runs whether or not an animal was attached.
        Animal = null;
        UnableToUse = false;
    }

    public virtual void Bind(AnimalInfo animal)
    {
        // Re-allows the animal interaction that UnBind forbids.
        if (TryGetInteractionType(InteractableTypes.Animal, out var interaction))
        {
            interaction.ActionForbidden = false;
        }

        _animalBound = true;

        _signalBus.Fire<ToggleAnimalAgentEvent>(new ToggleAnimalAgentEvent(){AnimalInfo = animal, Toggle = true});
        _signalBus.Fire<AnimalBoundToLeashEvent>(new AnimalBoundToLeashEvent(){AnimalInfo = animal});
        _signalBus.Fire<StopAnimalInteractionEvent>(new StopAnimalInteractionEvent(){AnimalInfo = animal});

        _signalBus.Fire<PassActionEvent>(new PassActionEvent(){Action = PlayerAction.TakeAnAnimalOnLeash, Caller = animal.gameObject});
        _signalBus.Fire<LockEqScrolling>(new LockEqScrolling(){LockScrolling = true});
        Animal = animal.AnimalAI;
        // With the AI off, the leash's OnTick drives movement instead of the animal's own actions.
        Animal.EnableAI(false);
        Animal.AnimalInfo.AnimalEquipment?.TryAddEquipmentPart(this);
        Animal.Behaviour.GetAgent().updatePosition = true;

        // Sets the location tooltip before OnBound adjusts the agent.
        OnChangeLocation(animal.Interaction.CurrentLocation);
        OnBound(animal.AnimalAI);

        // Each binding restarts the counter at 0 and starts a fresh one-second loop.
        _timeOnLeash = 0;
        StartCoroutine(CheckWalkTime());
    }

    protected virtual void GoToTarget(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // The animal runs when farther than _maxDistance (for example 6 units with _maxDistance 5)
        // and walks otherwise.
        var isRunning = Vector3.Distance(Animal.transform.position, _player.transform.position) > _maxDistance;
        
        animalBehaviour.GoToTarget(_startWalkingDistance, isRunning, _player.transform, true, true, -1f);
    }

    #endregion

    #region Type_Specific_Actions

    public void OnChangeLocation(LocationType location)
    {
        // With no animal, the extra tooltip is cleared.
        if (Animal == null)
        {
            TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, "");
            return;
        }

        var message = Animal.AnimalInfo.Interaction.InsideAllowedLocation() ? TranslationKeys.UnbindAnimal : "";
        TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, message);
    }

    #endregion

    public virtual void UnBind(bool force = false)
    {
        // Outside a permitted location an unforced UnBind does nothing; force skips this check, as
        // AnimalUseInteractable does.
        if (Animal && !force && !Animal.AnimalInfo.Interaction.InsideAllowedLocation())
        {
            return;
        }

        if (TryGetInteractionType(InteractableTypes.Animal, out var interaction))
        {
            interaction.ActionForbidden = true;
        }

        UnableToUse = true;
        
        _animalBound = false;

        _signalBus.Fire<LockEqScrolling>(new LockEqScrolling(){LockScrolling = false});
        TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, "");

        if (Animal)
        {
            // The animal's action is stopped and its AI restored, then it tries to attach to a
            // cage and a washing module, gets the walkable area mask back and drops the leash from
            // its equipment.
            Animal.StopCurrentAction();
            Animal.EnableAI(true);
            Animal.AnimalInfo.Interaction.TryToBindToCage();
            Animal.AnimalInfo.Interaction.TryToBindToWashingModule();
            Animal.Behaviour.GetAgent().areaMask = 1 << NavMesh.GetAreaFromName(Constants.NavMeshWalkableLayer);
            Animal.AnimalInfo.AnimalEquipment?.TryRemoveEquipmentPart(this);
        }

        // Animal is re-enabled here when set; OnUnbound also handles a missing Animal.
        if (Animal)
        {
            Animal.EnableAI(true);
        }
        OnUnbound();
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        // Case where the target is the animal already on this leash: unbinding is forbidden
        // outside a permitted location and offered inside one.
        if (interactable as AnimalInteraction && Animal != null && (interactable as AnimalInteraction).AnimalInfo == Animal.AnimalInfo)
        {
            if (TryGetInteractionType(InteractableTypes.Animal, out var interaction))
            {
                if (!Animal.AnimalInfo.Interaction.InsideAllowedLocation())
                {
                    interaction.SetInfo(Animal.AnimalInfo.Name, TranslationKeys.InnapropriatePlaceForAnimal, Color.yellow);
                    interaction.ActionForbidden = true;
                }
                else
                {
                    interaction.ActionForbidden = false;
                    interaction.LeftTooltip = TranslationKeys.UnbindAnimal;
                }
            }
        }
        else
        {
            if (TryGetInteractionType(InteractableTypes.Animal, out var interaction))
            {
                // For any other target, puppies and kittens are refused with no text and horses
                // with a can't-do message; every other interactable, animal or not, gets the bind
                // prompt.
                if (interactable as AnimalInteraction != null && ((interactable as AnimalInteraction).AnimalInfo.Type == AnimalType.Puppy || (interactable as AnimalInteraction).AnimalInfo.Type == AnimalType.Kitten))
                {
                    interaction.SetInfo((interactable as AnimalInteraction).AnimalInfo.Name, "");
                    interaction.ActionForbidden = true;
                }
                else if (interactable as AnimalInteraction != null && (interactable as AnimalInteraction).AnimalInfo.Type == AnimalType.Horse)
                {
                    interaction.ActionForbidden = true;
                    interaction.SetInfo(TranslationKeys.CantDoThisNow, "");
                }
                else
                {
                    interaction.ActionForbidden = false;
                    interaction.SetInfo(TranslationKeys.BindAnimal, "");
                }
            }
        }

        // Vehicles and carriers can be clicked only while an animal is bound.
        if (interactable.InteractableType == InteractableTypes.Vehicle || interactable.InteractableType == InteractableTypes.Carrier)
        {
            if (TryGetInteractionType(interactable.InteractableType, out var interaction))
            {
                interaction.SetInfo(TranslationKeys.Click, "");
                interaction.CursorType = CursorType.Press;
                interaction.ActionForbidden = !_animalBound;
            }
        }

        base.ShowInteractInfoWithOtherObject(interactable);
    }

    protected IEnumerator AnimalUseInteractable(Interactable interactable)
    {
        // The animal is kept in a local first because OnUnbound, called from UnBind, sets Animal
        // to null.
        var tempAnimal = Animal;
        UnBind(true);
        tempAnimal.AnimalInfo.Interaction.Pickable = true;
        _signalBus.Fire<BlockPlayerEvent>(new BlockPlayerEvent(true, this));
        _signalBus.Fire<ForceStopAnimalInteractionEvent>(new ForceStopAnimalInteractionEvent(){AnimalInfo = tempAnimal.AnimalInfo});
        // The player's hands are emptied instantly, then the animal is force-picked up so that
        // interactable.Use runs while the player holds it.
        _signalBus.Fire<ForceToDropObjectEvent>(new ForceToDropObjectEvent(){InstantDrop = true, NuteDropSound = true});
        _signalBus.Fire<ForceToPickUpObjectEvent>(new ForceToPickUpObjectEvent(){Object = tempAnimal.AnimalInfo.Interaction, Smooth = false});
        // A realtime wait, so Time.timeScale does not stretch it.
        yield return new WaitForSecondsRealtime(0.6f);
        interactable.Use();
        _signalBus.Fire<BlockPlayerEvent>(new BlockPlayerEvent(false, this));
        // After the use, the animal becomes unpickable again and the leash itself is picked back
        // up.
        tempAnimal.AnimalInfo.Interaction.Pickable = false;
        Animal = null;
        _signalBus.Fire<ForceToPickUpObjectEvent>(new ForceToPickUpObjectEvent(){Object = this});
    }

    public IEnumerator CheckWalkTime()
    {
        // Each pass waits one second and restarts itself while bound, so SecondsDuringWalk fires
        // once per second of walking.
        yield return new WaitForSeconds(1f);
        _signalBus.Fire<PassActionEvent>(new PassActionEvent(){Action = PlayerAction.SecondsDuringWalk});
        _timeOnLeash++;
        if (_animalBound)
        {
            StartCoroutine(CheckWalkTime());
        }
        else
        {
            // Reward for a long walk: after 45 bound seconds it fires on the first tick after
            // unbinding, after 20 seconds it does not.
            if (_timeOnLeash >= 30)
            {
                _signalBus.Fire<PassActionEvent>(new PassActionEvent(){Action = PlayerAction.AnimalHappyThanksToWalk});
            }
            _timeOnLeash = 0;
        }
    }

    #region Save_Load

    public SaveLoadInfo PassSaveInfo()
    {
        var ret = new SaveLoadInfo();

        // Int_1 holds the bound flag; String_1 stays at its default when no animal is attached.
        ret.Int_1 = _animalBound ? 1 : 0;
        
        if (Animal == null)
        {
            return ret;
        }

        ret.String_1 = Animal.AnimalInfo.Key;

        return ret;
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        var key = saveLoadInfo.String_1;
        if (key == string.Empty)
        {
            return;
        }

        // Only a leash saved as bound is restored.
        if (saveLoadInfo.Int_1 != 1)
        {
            return;
        }

        var animal = _animalsDataBase.GetAnimalByKey(key);
        if (animal == null)
        {
            return;
        }

        // Bind is not called here; HandleFinishedLoading calls it once loading completes.
        Animal = animal.AnimalAI;
        _animalBound = true;
    }

    #endregion
}
