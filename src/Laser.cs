/*
 * Lets the player aim a laser from the camera while holding it and lets a cat or kitten chase the
 * dot as a queued animal action. Use either asks a focused cat to play, through the signal bus, or
 * starts aiming, which Lighting then runs each frame until the button is released. Once the
 * animal's action starts, OnStartAction stores it in Animal, and DoActions drives its movement,
 * catch animations, fun gain and boredom timers every tick. FinishWithAction clears it again. With
 * self-encouraging on, a repeating check invites nearby cats on its own while the laser shines.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class Laser : Interactable, IUsableByAnimal
{
    [Inject] private readonly InputData _input;
    [Inject] private readonly KeyIconHandler _keyIconHandler;
    [Inject] private readonly MyAnimalsDataBase _animalsDatabase;
    [Inject] private readonly PerksDataBase _perksDataBase;
    
    [SerializeField] private GameObject _laserParent;
    [SerializeField] private Transform _laserPoint;
    [SerializeField] private LineRenderer _laserBeam;
    [SerializeField] private Transform _laserBeamStartPoint;
    [SerializeField] private LayerMask _raycastLayer;
    [SerializeField] private AnimalCraving _animalCraving;
    [SerializeField] private Transform _model;

    [SerializeField] private float _encourageDistance;
    [SerializeField] private bool _selfEncouraging;
    
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    
    public bool UnableToUse { get; set; }

    public AnimalAI Animal { get; set; }
    
    public bool NotInterruptible { get; set; }
    
    public bool CurrentlyUsed { get; set; }

    /// <summary>
    /// Longest hit distance at which the beam and dot are still shown.
    /// </summary>
    private float _maxLength = 20f;

    /// <summary>
    /// Only animals standing in one of these enclosure types can be invited to play.
    /// </summary>
    private List<LocationType> _validLocations = new List<LocationType> { LocationType.CatRun, LocationType.KittyRun, LocationType.CatCage };

    private Vector3 _directionToAnimal;
    private Vector3 _forceMovePoint;

    /// <summary>
    /// Seconds of not chasing before StopPlaying marks the laser unusable.
    /// </summary>
    private float _boringTime = 120f;
    private float _boringWithLaserOnTime;
    private float _boringWithLaserTimer;
    
    private bool _actionPassed;
    private float _passActionTimer;

    private bool _goToLaser;

    private string _sickPerkName = "Sick";

    private bool _lightning;

    private AnimalAI _tryingToPlayWith;

    private Camera _camera;

    /// <summary>
    /// Moving the dot's parent to the scene root lets the dot stay where the ray hit instead of
    /// following the held laser. With self-encouraging on, nearby cats are checked every 0.5 s,
    /// starting 3 s after setup.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        _laserPoint.parent.parent = null;
        
        if (_selfEncouraging)
        {
            InvokeRepeating("TryToEncourageCat", 3f, 0.5f);
        }
    }


    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; }

    private void Update()
    {
        Lighting();
        
        if(_isHeld)
            ShowAdditionalTooltip();   
    }

    /// <summary>
    /// Runs only while the laser is held, aimed and not already bound to an animal. A cat that was
    /// invited earlier is waited on while its action list still contains this laser; otherwise the
    /// invite is dropped. The loop invites the first cat that passes the range, station and
    /// location checks, and it does so silently.
    /// </summary>
    void TryToEncourageCat()
    {
        if (!IsHeld())
        {
            return;
        }
        
        if (Animal != null)
        {
            _tryingToPlayWith = null;
            return;
        }
        
        if (_tryingToPlayWith != null)
        {
            if (_tryingToPlayWith.GetActions().Contains(this))
            {
                return;
            }

            _tryingToPlayWith = null;
        }
        
        if (!_lightning)
        {
            return;
        }

        if (_animalsDatabase.GetAnimals().Count == 0)
        {
            return;
        }
        
        if (_animalsDatabase == null)
        {
            Debug.LogError("Missing animal database", this);
            return;
        }
        
        foreach (var adoptedAnimalInfo in _animalsDatabase.GetAnimals())
        {
            if (adoptedAnimalInfo == null)
            {
                continue;
            }

            var animalInfo = adoptedAnimalInfo.AnimalInfo;
            
            // The squared distance is compared directly, so _encourageDistance is in squared
            // units: a value of 25 reaches cats about 5 units from the dot.
            if ((animalInfo.transform.position - _laserPoint.position).sqrMagnitude > _encourageDistance)
            {
                continue;
            }

            if (animalInfo.Interaction.IsOnSomeStation)
            {
                continue;
            }
            
            if (!IsValidLocation(animalInfo.LocationChecker.CurrentLocation))
            {
                continue;
            }
            
            if (!TryToPlayWithAnimal(animalInfo, false))
            {
                continue;
            }

            _tryingToPlayWith = adoptedAnimalInfo.AnimalInfo.AnimalAI;
            
            break;
        }
    }

    private bool IsValidLocation(LocationType locationType)
    {
        return _validLocations.Contains(locationType);
    }
    
    /// <summary>
    /// While aiming, the laser can't be stored in equipment and its held rotation isn't updated;
    /// EndLighting restores both and hides the beam.
    /// </summary>
    void StartLighting()
    {
        _lightning = true;
        DisableRotationUpdate = true;
        _itemInfo.CanBeStoredInEquipment = false;
    }
    
    void EndLighting()
    {
        _lightning = false;
        DisableRotationUpdate = false;
        _laserParent.SetActive(false);
        _itemInfo.CanBeStoredInEquipment = true;
        _player.GetPlayerFocus().RefreshFocus();
    }
    
    void Lighting()
    {
        if(_player.HeldInteractable() != this)
            return;

        if (!_lightning)
        {
            return;
        }
            
        // Releasing the interaction button or pressing the secondary one ends aiming.
        if (_input.InteractionReleased || _input.InteractionSecondaryPressed)
        {
            EndLighting();
            return;
        }
        
        if (_camera == null)
        {
            _camera = Camera.main;
        }
        var ray = new Ray(_camera.transform.position, _camera.transform.forward);
        if (Physics.Raycast(ray, out var hit, Mathf.Infinity, _raycastLayer, QueryTriggerInteraction.Ignore))
        {
            if (hit.collider.gameObject.CompareTag("Animal"))
            {
                var animalDir = (transform.position - hit.collider.gameObject.transform.position).normalized;
                // The dot is hidden when the hit animal faces the laser, meaning the dot product
                // of its forward and the direction to the laser is above 0.6, or within about 53
                // degrees.
                var dotResult = Vector3.Dot(hit.collider.gameObject.transform.forward, animalDir);
                print(dotResult);
                if (dotResult > 0.6f)
                {
                    _laserParent.SetActive(false);
                    return;
                }
            }
            
            //Laser point
            // make the line's end position = hit point
            _laserPoint.position = hit.point;
            if (!_actionPassed)
            {
                _actionPassed = true;   
            }
        }
        else
        {
            // On a miss, the dot is parked 100 units straight ahead of the camera.
            _laserPoint.position = _camera.transform.position + _camera.transform.forward * 100;
        }

        _laserBeam.SetPosition(1, _laserPoint.position);
        _laserBeam.SetPosition(0, _laserBeamStartPoint.position);
        
        // Points the model from its own position toward the dot, nudged along the camera's
        // forward. The extra -90 degrees about X aligns the mesh with that direction.
        var newForward = (_laserPoint.position + _camera.transform.forward - _model.position).normalized;
        transform.rotation = Quaternion.LookRotation(newForward) * Quaternion.Euler(-90f, 0, 0);
        
        _laserParent.SetActive(hit.distance < _maxLength);
    }

    /// <summary>
    /// When the player already plays with the focused animal, nothing happens. A different focused
    /// animal first ends any current play and is then asked with notifications; if it refuses, or
    /// no animal is focused, the laser starts aiming instead.
    /// </summary>
    public override void Use()
    {
        AnimalAI animalFocused = null;

        if (_player.FocusedInteractable() as AnimalInteraction)
        {
            animalFocused = (_player.FocusedInteractable() as AnimalInteraction).AnimalInfo.AnimalAI;
        }
        
        if(Animal != null && animalFocused == Animal)
            return;
        
        if (animalFocused != null)
        {
            if (Animal != null)
            {
                _signalBus.Fire(
                    new StopAnimalInteractionEvent
                    {
                        AnimalInfo = Animal.AnimalInfo
                    });
            }

            if (TryToPlayWithAnimal(animalFocused.AnimalInfo, true))
            {
                _tryingToPlayWith = animalFocused;
                return;
            }
        }
        
        StartLighting();
    }

    /// <summary>
    /// Accepts only cats and kittens that aren't usable by the player, aren't on a station, stand
    /// in a valid enclosure and lack the Sick perk. Each refusal clears Animal and, if asked, sends
    /// a notice. On success, the animal's current interaction is stopped before this laser is
    /// queued as its action; Animal is set later, in OnStartAction.
    /// </summary>
    bool TryToPlayWithAnimal(AnimalInfo animal, bool notifications)
    {
        if (animal == null)
        {
            return false;
        }
        
        if (animal.Type != AnimalType.Cat && animal.Type != AnimalType.Kitten)
        {
            Animal = null;
            return false;
        }

        if (animal.Interaction._canBeUsedByPlayer)
        {
            if (notifications)
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantDoThisNow));    
            }
            
            Animal = null;
            return false;
        }
        
        if (animal.Interaction.IsOnSomeStation)
        {
            if (notifications)
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CatMustBeInCatRun));    
            }
            
            Animal = null;
            return false;
        }
        
        if (!IsValidLocation(animal.LocationChecker.CurrentLocation))
        {
            if (notifications)
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CatMustBeInCatRun));    
            }
            
            Animal = null;
            return false;
        }
        
        if (animal.Parameters.CheckPerkExist(this._sickPerkName))
        {
            if (notifications)
            {
                _signalBus.Fire(new SendNotificationEvent(animal.AnimalAI.AnimalInfo.Name + " is too sick to play."));
            }
            
            Animal = null;
            return false;
        }
        
        UnableToUse = false;
        if (TooltipsHandler != null)
        {
            TooltipsHandler.SetAdditionalInfoText(TranslationKeys.Hold);
        }

        Animal = null;
        _signalBus.Fire(
            new StopAnimalInteractionEvent
            {
                AnimalInfo = animal
            });

        _signalBus.Fire(
            new AddAnimalActionEvent
            {
                AnimalInfo = animal,
                Action = this
            });
        
        return true;
    }
    
    public override void OnDrop()
    {
        base.OnDrop();
        
        EndLighting();
       
        _laserParent.SetActive(false);
        _model.transform.localRotation = new Quaternion();
        UnableToUse = true;
    }

    /// <summary>
    /// Fun is added at most once per pending second, since a new AddFun is only scheduled when none
    /// is waiting, but the whim check runs on every call.
    /// </summary>
    void AddFunDelayed()
    {
        if (!IsInvoking("AddFun"))
        {
            Invoke("AddFun", 1f);
        }
        
        Animal.AnimalInfo.InternalState.CheckWhim(_animalCraving);
    }
    
    void AddFun()
    {
        if (Animal == null)
        {
            return;
        }

        Animal.AnimalInfo.InternalState.ModifyStatus(3f, 1, AnimalNeedType.Fun);
    }
    
    public override void OnPickUp()
    {
        base.OnPickUp();
        UnableToUse = false;
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Catch laser idle"))
        {
            animalBehaviour.Animation.Animator.Play("Stop catching laser", 0, 0f);
        }
        return true;
    }

    /// <summary>
    /// Set 0.3 s after the beam appears, so the cat reacts with a short delay.
    /// </summary>
    void GoToLaser()
    {
        _goToLaser = true;
    }

    /// <summary>
    /// Returns true, so play stops, when another animal is asked, when the laser is inactive or the
    /// player is projecting, or once the boredom window has passed. It returns false while play
    /// goes on.
    /// </summary>
    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (Animal != animalAi)
        {
            return true;
        }
        
        animalAi.AnimalInfo.AnimalVisualEffect.TurnOffEffect(AnimalVisualEffectsType.Heart);

        if(!gameObject.activeSelf || _player.IsProjecting())
        {
            if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Catch laser idle"))
            {
                animalBehaviour.Animation.Animator.Play("Stop catching laser", 0, 0f);
            }
            return true;
        }

        if (_laserParent.activeSelf && !_goToLaser && !IsInvoking("GoToLaser"))
        {
            Invoke("GoToLaser", 0.3f);
        }

        // With no beam or before the reaction delay ends, the cat stays within 3 units of the
        // player and faces them. Meanwhile a single 120 s StopPlaying timer runs.
        if (!_laserParent.activeSelf || !_goToLaser)
        {
            if (!_laserParent.activeSelf)
            {
                CancelInvoke("GoToLaser");
            }
            
            if (!IsInvoking("StopPlaying"))
            {
                Invoke("StopPlaying", _boringTime);
            }

            TargetToLookAt = transform;

            if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Catch laser idle"))
            {
                animalBehaviour.Animation.Animator.Play("Stop catching laser", 0, 0f);
            }
            
            if (animalBehaviour.GoToTarget(3f, true, _player.transform, true))
            {
                animalBehaviour.RotateToTarget(_player.transform, 0, 0);
            }

            _goToLaser = false;
            return false;
        }

        TargetToLookAt = _laserPoint;
        // An unreachable dot only turns the cat toward it. A reachable one cancels the StopPlaying
        // timer and adds fun.
        if (!animalBehaviour.CheckIfCanReach(_laserPoint.position))
        {
            animalBehaviour.RotateToTarget(_laserPoint, 0, 0);
            return false;
        }
        
        CancelInvoke("StopPlaying");
        AddFunDelayed();
        var reachedTarget = false;

        if (!reachedTarget)
        {
            _directionToAnimal = (animalBehaviour.transform.position - _laserPoint.position).normalized;
            // The force point sits 0.35 units before the dot on the cat's side. For example, with
            // the cat at (0,0,2) and the dot at the origin, it is (0,0,0.35).
            _forceMovePoint = _laserPoint.position + _directionToAnimal * 0.35f;
        }

        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Catch laser"))
        {
            reachedTarget = true;
        }
        else
        {
            if (animalBehaviour.CheckIfCanReach(_laserPoint.position))
            {
                reachedTarget =
                    animalBehaviour.GoToTarget(0.35f, true, _laserPoint, true);
            }
            else
            {
                reachedTarget = false;
            }

            if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Catch laser idle"))
            {
                // A cat in the idle catch pose closer than 0.32 units steps back to one unit
                // behind the dot on its own side.
                if ((_laserPoint.position - Animal.transform.position).magnitude < 0.32f)
                {
                    reachedTarget = animalBehaviour.GoToPoint(0.35f, true, _laserPoint.position + _directionToAnimal);
                }
            }

            // Counts the first 5 s of chasing. The timer is then set to -2, which fails the >= 0
            // test, so the depression perk removal and the two pass events happen only once for
            // this laser.
            if (_passActionTimer < 5f && _passActionTimer >= 0)
            {
                _passActionTimer += Time.deltaTime;
            }

            if (_passActionTimer >= 5)
            {
                _passActionTimer = -2;
                Animal.AnimalInfo.Parameters.RemovePerk(_perksDataBase.DepressionPerk);
                _signalBus.Fire(new PassActionEvent{Action = PlayerAction.Play});
                _signalBus.Fire(new PassActionEvent{Action = PlayerAction.PlayedWithCatUsingLaser});
            }
        }

        if (reachedTarget)
        {
            if (_laserParent.activeSelf)
            {
                // While the beam shows, the agent stops and its speed is halved each tick so the
                // cat settles at the dot.
                animalBehaviour.GetAgent().isStopped = true;
                animalBehaviour.GetAgent().velocity = animalBehaviour.GetAgent().velocity / 2;
            }
            animalBehaviour.RotateToTarget(_laserPoint, 0, 0);
            
            _boringWithLaserTimer += Time.deltaTime;
            var animatorStateInfo = animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0);
            // Splits _boringWithLaserOnTime into two halves. With a value of 10, a cat level with
            // the dot pounces during the first 5 s, stops catching between 5 and 10 s, and ends
            // play after 10 s. A dot that is active in the hierarchy only stops the idle catch
            // pose.
            if (_laserPoint.gameObject.activeInHierarchy)
            {
                if (animatorStateInfo.IsName("Catch laser idle"))
                {
                    animalBehaviour.Animation.Animator.Play("Stop catching laser", 0, 0f);
                }
            }
            else if (Animal.transform.position.y + 0.2f >= _laserPoint.position.y &&
                     animalBehaviour.CheckIfCanReach(_laserPoint.position) &&
                     _boringWithLaserTimer <= _boringWithLaserOnTime / 2)
            {
                if (!animatorStateInfo.IsName("Catch laser") && !animatorStateInfo.IsName("Catch laser idle") &&
                    !animatorStateInfo.IsName("Stop catching laser"))
                {
                    animalBehaviour.Animation.Animator.Play("Catch laser", 0, 0f);
                }
            }
            else if (_boringWithLaserTimer > _boringWithLaserOnTime / 2 && _boringWithLaserTimer < _boringWithLaserOnTime)
            {
                if (animatorStateInfo.IsName("Catch laser idle"))
                {
                    animalBehaviour.Animation.Animator.Play("Stop catching laser", 0, 0f);
                }
            }
            else if (_boringWithLaserTimer > _boringWithLaserOnTime)
            {
                if (animatorStateInfo.IsName("Catch laser idle"))
                {
                    animalBehaviour.Animation.Animator.Play("Stop catching laser", 0, 0f);
                }
                return true;
            }

            TargetToLookAt = _laserPoint;
            // The forced move happens only when the dot is no more than 0.2 units above the cat.
            if (Animal.transform.position.y + 0.2f >= _laserPoint.position.y)
            {
                animalBehaviour.ForceMoveToPoint(_forceMovePoint, 9);
            }
        }
        else
        {
            // Losing the dot restarts the boredom timer.
            _boringWithLaserTimer = 0;
        }

        if (!reachedTarget)
        {
            if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Catch laser idle"))
            {
                animalBehaviour.Animation.Animator.Play("Stop catching laser", 0, 0f);
            }
        }
        
        return false;
    }

    void StopPlaying()
    {
        UnableToUse = true;
    }

    /// <summary>
    /// Ends the catch pose and frees the laser for another animal.
    /// </summary>
    public void FinishWithAction()
    {
        if (Animal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Catch laser idle"))
        {
            Animal.Behaviour.Animation.Animator.Play("Stop catching laser", 0, 0f);
        }
        Animal = null;
        _boringWithLaserTimer = 0;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }

    /// <summary>
    /// Binds the animal whose action just started; DoActions ignores all others.
    /// </summary>
    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
    }

    /// <summary>
    /// While aiming, no hint is shown. A focused cat or kitten gets a Play prompt in a valid,
    /// station-free enclosure, and a red enclosure warning otherwise. Other animals are forbidden
    /// with no warning, and the animal already playing keeps its current hint.
    /// </summary>
    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        if (_lightning)
        {
            return;
        }
        
        if (interactable.InteractableType == InteractableTypes.Animal)
        {
            var animalInteraction = interactable as AnimalInteraction;

            if (animalInteraction != null && TryGetInteractionType(InteractableTypes.Animal, out var animInteraction))
            {
                if (Animal != null)
                {
                    if (animalInteraction == Animal.AnimalInfo.Interaction)
                    {
                        // This is animal that we play with, do nothing
                        return;
                    }
                }
                
                animInteraction.LeftTooltip = "";
                animInteraction.CursorType = CursorType.Normal;
                if (animalInteraction.AnimalInfo.Type == AnimalType.Cat || animalInteraction.AnimalInfo.Type == AnimalType.Kitten)
                {
                    if (!IsValidLocation(animalInteraction.AnimalInfo.LocationChecker.CurrentLocation) ||
                        animalInteraction.AnimalInfo.Interaction.IsOnSomeStation)
                    {
                        animInteraction.ActionForbidden = true;
                        animInteraction.Warning = TranslationKeys.HaveToBeOnEnclosure;
                        animInteraction.WarningColor = Color.red;
                    }
                    else
                    {
                        animInteraction.CursorType = CursorType.Press;
                        animInteraction.LeftTooltip = TranslationKeys.Play;
                        animInteraction.ActionForbidden = false;
                        animInteraction.Warning = "";
                    }
                }
                else
                {
                    animInteraction.ActionForbidden = true;
                    animInteraction.Warning = "";
                }
            }
        }

        base.ShowInteractInfoWithOtherObject(interactable);
        
        ShowAdditionalTooltip();
    }

    public override void StartProjecting()
    {
        EndLighting();
        base.StartProjecting();
    }

    /// <summary>
    /// Without a bound animal, the prompt shows the interaction key for inviting one; otherwise
    /// only the Hold prompt shows.
    /// </summary>
    void ShowAdditionalTooltip()
    {
        if (Animal == null)
        {
            ShowPlayWithAnimal();
            return;
        }

        ShowHoldToUse();
    }

    void ShowPlayWithAnimal()
    {
		var keyIndex = new TranslationParameter(TranslationKeys.KeyIndex,
			_keyIconHandler.GetInputIcon(InputActionIconIndexType.Interaction));
		TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, 
			TranslationKeys.PlayLaserWithAnimal, new Color(), keyIndex);
        
		TooltipsHandler.ShowInfo(TooltipType.LeftAdditional, 
			"", new Color(), new TranslationParameter[]{});
    }

    void ShowHoldToUse()
    {
		TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, 
			"", new Color());
        
		TooltipsHandler.ShowInfo(TooltipType.LeftAdditional, 
			TranslationKeys.Hold, new Color());
    }
}
