/*
 * Ball toy that the player uses to play fetch with a dog or puppy. Holding the ball near a
 * suitable animal (or, when self-encouraging, leaving it lying near one) queues the ball as that
 * animal's action through the signal bus, which binds `Animal`. `Use` then throws the ball, and
 * `DoActions` walks the animal through numbered stages in `animalAi.ActionIndex`: wait by the
 * player, run to the ball, grab it, carry it back and release it. `BreakAction` and
 * `FinishWithAction` undo the shared flags (`_canDogTake`, `_holding`, `Pickable`, `UnableToUse`)
 * that those stages set. Only the chosen colour index is saved and restored.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

/// <summary>
/// Serves as an interactable item, as an action an animal performs (the `CanDoAction` through
/// `FinishWithAction` members) and as a savable object (`PassSaveInfo`/`LoadInfo`).
/// </summary>
public class BallToy : Interactable, IUsableByAnimal, ISaveLoad
{
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    [Inject] private readonly AudioClipDataBase _audioClipDataBase;
    [Inject] private readonly KeyIconHandler _keyIconHandler;
    [Inject] private readonly MyAnimalsDataBase _animalsDatabase;
    [Inject] private readonly PerksDataBase _perksDataBase;

    [Header("Ball Parameters")] 
    [SerializeField] private int _boredAfter = 120;
    /// <summary>
    /// The throw impulse is camera forward times 800 plus world up times 600, applied with
    /// `ForceMode.Impulse`.
    /// </summary>
    [SerializeField] private int _throwForceForward = 800;
    [SerializeField] private int _throwForceUp = 600;
    [SerializeField] private AnimalCraving _animalCraving;
    [SerializeField] private List<BallMaterial> _materials;
    /// <summary>
    /// Stage 2 refuses the grab while the animal's mouth is farther than this from the ball.
    /// </summary>
    [SerializeField] private float _saveGrabDistance = 35f;
    [SerializeField] private LODGroup _lod;
    /// <summary>
    /// Compared against a squared distance, so the default 25 accepts animals within 5 units.
    /// </summary>
    [SerializeField] private float _encourageDistance = 25f;
    /// <summary>
    /// When true, `Initialize` starts the repeating encouragement invokes.
    /// </summary>
    [SerializeField] private bool _selfEncouraging = false;

    /// <summary>
    /// Play is accepted only while the animal stands in one of these locations.
    /// </summary>
    private List<LocationType> _validLocations = new List<LocationType> { LocationType.DogRun, LocationType.PuppyRun, LocationType.DogCage };
    public bool UnableToUse { get; set; } = false;
    public AnimalAI Animal { get; set; }
    public bool NotInterruptible { get; set; } = false;
    public bool CurrentlyUsed { get; set; }
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Off;
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; } = false;

    private SaveLoadInfo _saveLoad;
    /// <summary>
    /// Stage 1 advances only when this is true; it is set at once by `OnStartAction` when the ball
    /// lies free, or 2 s after a throw.
    /// </summary>
    private bool _canDogTake = false;
    private float _boringTimer = 0;
    /// <summary>
    /// True from stage 4 until release; `BreakAction` uses it to choose between releasing from the
    /// mouth and simply letting the ball fall.
    /// </summary>
    private bool _holding;
    private ItemInfo _info;
    private bool _doingHappyAnim;
    private AudioSource _audioSource;
    private bool _playOnCollision;
    /// <summary>
    /// -1 means no colour chosen yet; a value set by `LoadInfo` keeps `Initialize` from picking a
    /// random one.
    /// </summary>
    private int _ballColorID = -1;
    /// <summary>
    /// Stage 2 fills these three fields and stage 3 reads them to place the animal for the grab.
    /// </summary>
    private float _mouthBodyDistance = 0;
    private Vector3 _directionToAnimal;
    private Vector3 _myPos;
    private string _sickPerkName = "Sick";
    /// <summary>
    /// Animal whose action list was sent this ball; kept while that list still contains the ball,
    /// which stops repeated encouragement of the same animal.
    /// </summary>
    private AnimalAI _tryingToPlayWith = null;

    /// <summary>
    /// Period in seconds of the ball's own encouragement attempts.
    /// </summary>
    private const float _selfEncouragingTime = 300;

    protected override void OnEnable()
    {
        base.OnEnable();
        _info = GetComponent<ItemInfo>();
        _audioSource = GetComponent<AudioSource>();
        // Collision squeaks stay off for the first half second after enabling.
        Invoke(nameof(EnablePlayOnCollision), 0.5f);
    }

    protected override void OnDisable()
    {
        UnableToUse = true;
        base.OnDisable();
    }

    protected override void Initialize()
    {
        base.Initialize();
        // The random index is cast to `SpecifiedColor` and looked up by colour; an unmatched
        // colour falls back to the first material.
        if (_materials.Count > 0 && _ballColorID == -1)
        {
            _ballColorID = Random.Range(0, _materials.Count);
            LoadMaterialWithColor((SpecifiedColor)_ballColorID);
        }
        if(_selfEncouraging)
        {
            // The player variant runs every 0.5 s after a 3 s delay and acts only while held; the
            // ball variant runs every 300 s and acts only while not held.
            InvokeRepeating("PlayerTriesEncourageAnimal", 3, 0.5f);
            InvokeRepeating("BallTriesEncourageAnimalSelf", _selfEncouragingTime, _selfEncouragingTime);
        }
    }

    private void Update()
    {
        CheckIfIsBored();
        ShowTips();
    }

    private void BallTriesEncourageAnimalSelf()
    {
        if (IsHeld()) return;
        TriesEncourageAnimal();
    }

    private void PlayerTriesEncourageAnimal()
    {
        if(!IsHeld()) return;
        TriesEncourageAnimal();
    }

    /// <summary>
    /// Does nothing while an animal is bound or a pending animal still lists the ball; otherwise
    /// scans all animals and stops at the first one that accepts.
    /// </summary>
    private void TriesEncourageAnimal()
    {
        if(!gameObject.activeInHierarchy) return;
        if(Animal != null)
        {
            _tryingToPlayWith = null;
            return;
        }
        if(_tryingToPlayWith)
        {
            if(_tryingToPlayWith.GetActions().Contains(this)) return;
            else _tryingToPlayWith = null;
        }
        if(_animalsDatabase.GetAnimals().Count == 0) return;

        foreach(var animalInfo in _animalsDatabase.GetAnimals())
        {
            if (animalInfo == null) continue;
            var animal = animalInfo.AnimalInfo;
            if(TryToEncourageAnimal(animal, _encourageDistance)) break;
        }
    }

    /// <summary>
    /// Distance, location and station checks fail silently; `notifications` only reaches
    /// `TryToPlayWithAnimal`, so only `Use` can produce player-facing messages.
    /// </summary>
    private bool TryToEncourageAnimal(AnimalInfo info, float encourageDist, bool notifications = false)
    {
        if(info == null) return false;
        // Squared distance against the unsquared limit: with 25, an animal 6 units away gives 36 >
        // 25 and is skipped.
        if((info.transform.position - transform.position).sqrMagnitude > encourageDist) return false;
        if (!IsValidLocation(info.LocationChecker.CurrentLocation)) return false;
        if (info.Interaction.IsOnSomeStation) return false;
        if(!TryToPlayWithAnimal(info, notifications)) return false;

        _tryingToPlayWith = info.AnimalAI;
        return true;
    }

    private bool IsValidLocation(LocationType currentLocation)
    {
        return _validLocations.Contains(currentLocation);
    }

    private void ShowTips()
    {
        // Runs every frame while the player holds the ball; the cursor is set only when nothing
        // else is focused.
        if (IsHeld())
        {
            ShowBallAdditionalTooltip();
            if (_player.FocusedInteractable() == null)
            {
                // Open cursor signals that an animal is bound and a click will throw.
                TooltipsHandler.ShowCursor(Animal == null ? CursorType.Normal : CursorType.Open);
            }
        }
    }

    /// <summary>
    /// Called only from stage 0, so the timer grows only while the animal waits for a throw;
    /// `Throw` and `FinishWithAction` reset it.
    /// </summary>
    private void Boring()
    {
        _boringTimer += Time.deltaTime;
        if (_boringTimer <= _boredAfter) return;
        UnableToUse = true;
        ShowPlayWithAnimal();
    }

    /// <summary>
    /// No filtering here; species, sickness and location are checked in `TryToPlayWithAnimal`
    /// before the action is queued.
    /// </summary>
    public bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }

    /// <summary>
    /// A ball lying free lets the animal skip stage 0 and fetch at once; a held ball leaves the
    /// stage index as the animal already has it.
    /// </summary>
    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        if (!IsHeld())
        {
            LetDogTakeThisToy();
            animalAi.ActionIndex = 1;
        }
    }

    /// <summary>
    /// Acts only when an animal is bound and the player is holding this ball. It forces an instant
    /// silent drop, reports the throw, applies the impulse, sends the animal to stage 1, and
    /// removes the depression perk. The grab is allowed 2 s later, and a Play action is reported
    /// after 10 s.
    /// </summary>
    private void Throw()
    {
        if (!Animal) return;
        if (!_player.HeldInteractable()) return;
        if (_player.HeldInteractable() != this) return;

        TooltipsHandler.HideAdditionalInfo();
        _signalBus.Fire(new ForceToDropObjectEvent
        {
            NuteDropSound = true, InstantDrop = true
        });
        _player.UnpressedToDrop();
        _signalBus.Fire(new PassActionEvent
        {
            Caller = gameObject, Id = _info.ID, Action = PlayerAction.ThrowBall, ItemType = _info.Type
        });
        Rb.AddForce(Camera.main.transform.forward * _throwForceForward + Vector3.up * _throwForceUp,
            ForceMode.Impulse);
        // `Pickable` stays false until stage 6, `BreakAction` or `FinishWithAction` sets it back.
        Pickable = false;
        Animal.ActionIndex = 1;
        _boringTimer = 0;
        Animal.AnimalInfo.Parameters.RemovePerk(_perksDataBase.DepressionPerk);
        Invoke(nameof(LetDogTakeThisToy), 2);
        Invoke(nameof(PlayWithToy), 10);
    }

    /// <summary>
    /// Frees the ball from a mouth with a small push along the animal's facing; `ToggleGravity`
    /// still keeps gravity off if the player holds it.
    /// </summary>
    public void DropBall(Vector3 animalForward)
    {
        ToggleGravity(true);
        Rb.isKinematic = false;
        Rb.AddForce(animalForward * 5f, ForceMode.Impulse);
    }

    private void PlayWithToy()
    {
        _signalBus.Fire(new PassActionEvent
        {
            Caller = gameObject, Id = _info.ID, Action = PlayerAction.Play, ItemType = _info.Type
        });
    }

    /// <summary>
    /// Aiming at a different animal rebinds the ball: the current animal's interaction is stopped,
    /// then the focused animal is tried with notifications. If the new animal refuses (for example
    /// it is sick), `Animal` is left null and nothing is thrown; otherwise, with a bound animal,
    /// the ball is thrown.
    /// </summary>
    public override void Use()
    {
        var animalInteraction = _player.FocusedInteractable() == null
            ? null
            : _player.FocusedInteractable() as AnimalInteraction;
        if (animalInteraction != null && Animal != animalInteraction.AnimalInfo.AnimalAI)
        {
            if(Animal != null)
            {
                _signalBus.Fire(new StopAnimalInteractionEvent{AnimalInfo = Animal.AnimalInfo});
            }
            Animal = null;
            _tryingToPlayWith = null;
            if(TryToEncourageAnimal(animalInteraction.AnimalInfo, _encourageDistance, true)) return;
        }
        if (Animal)
        {
            Throw();
        }
    }

    private bool TryToPlayWithAnimal(AnimalInfo animal, bool notifications)
    {
        // Cats and kittens are refused without a notification.
        if (animal.Type == AnimalType.Cat || animal.Type == AnimalType.Kitten) return false;

        // The sick check matches the perk by its name string.
        if(animal.Parameters.CheckPerkExist(_sickPerkName))
        {
            if(notifications)
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.AnimalIsTooSick));
            }
            return false;
        }
        if (animal.Interaction.IsOnSomeStation || !IsValidLocation(animal.LocationChecker.CurrentLocation))
        {
            if(notifications)
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.DogHaveToBeOutside));
            }
            return false;
        }
        // Accepting makes the ball usable again, stops the animal's current interaction and queues
        // this ball as its action.
        UnableToUse = false;
        ShowBallAdditionalTooltip();
        animal.AnimalAI.StopInteraction();
        _signalBus.Fire(new AddAnimalActionEvent {AnimalInfo = animal, Action = this});

        return true;
    }

    /// <summary>
    /// Without a bound animal, a dropped ball stays unusable until `OnPickUp` clears the flag.
    /// </summary>
    public override void OnDrop()
    {
        base.OnDrop();
        if (Animal == null)
        {
            UnableToUse = true;
            return;
        }
    }

    private void PlayAudio()
    {
        _audioSource.PlayOneShot(_audioClipDataBase.GetClip(SoundID.Toy_Squeak));
    }

    private void LetDogTakeThisToy()
    {
        _canDogTake = true;
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
        CancelInvoke("TriesEncourageAnimal");
        UnableToUse = false;
        // Gravity is off while carried; `ToggleGravity` forces it off anyway whenever the ball is
        // held.
        ToggleGravity(false);

        ShowBallAdditionalTooltip();


        _signalBus.Fire(new ToggleTutorialArrowEvent { Target = gameObject, Show = false });
    }


    /// <summary>
    /// Makes the body non-kinematic but weightless, so it can follow the mouth without falling.
    /// </summary>
    public void PickedUpByDog()
    {
        Rb.isKinematic = false;
        ToggleGravity(false);
    }

    /// <summary>
    /// At most one `AddFun` is pending, so fun rises no more than once per second however often
    /// stages call this; the whim check runs on every call.
    /// </summary>
    private void AddFunDelayed(float time = 1f)
    {
        if (!IsInvoking(nameof(AddFun)))
            Invoke(nameof(AddFun), time);
        Animal.AnimalInfo.InternalState.CheckWhim(_animalCraving);
    }

    private void AddFun()
    {
        if(Animal == null) return;
        Animal.AnimalInfo.InternalState.ModifyStatus(3, 1, AnimalNeedType.Fun);
    }

    /// <summary>
    /// Runs only when the animal's navigation agent is at rest; the flag pauses stages 0 and 1 for
    /// 1.2 s while the reaction plays.
    /// </summary>
    private void DoRandomHeppyAnim()
    {
        CancelInvoke(nameof(StopHappyAnim));
        if (Animal == null) return;
        if ((Animal.Behaviour.GetAgent().velocity.magnitude) > 0) return;

        Animal.Behaviour.DoHappyReaction();
        _doingHappyAnim = true;
        Invoke(nameof(StopHappyAnim), 1.2f);
    }

    private void StopHappyAnim()
    {
        _doingHappyAnim = false;
    }

    /// <summary>
    /// Retries four times, 2 s apart (8 s in total), with limit 25, which is 5 units because the
    /// check is squared.
    /// </summary>
    private IEnumerator LostATrackOfABall(AnimalInfo animal)
    {
        yield return new WaitForSeconds(2);
        if (TryToEncourageAnimal(animal, 25f)) yield break;
        yield return new WaitForSeconds(2);
        if (TryToEncourageAnimal(animal, 25f)) yield break;
        yield return new WaitForSeconds(2);
        if (TryToEncourageAnimal(animal, 25f)) yield break;
        yield return new WaitForSeconds(2);
        TryToEncourageAnimal(animal, 25f);
    }

    /// <summary>
    /// Advances `animalAi.ActionIndex` one stage at a time and never skips a stage; stage 6 loops
    /// back to 0, so the animal waits for another throw after each return.
    /// </summary>
    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        switch (animalAi.ActionIndex)
        {
            // Stage 0: wait beside the player, returning true when the player is unreachable.
            case 0:
                LookAtTarget = LookingAtTarget.Always;
                TargetToLookAt = null;
                if (!_doingHappyAnim)
                {
                    if (!animalBehaviour.CheckIfCanReach(_player.transform.position))
                    {
                        return true;
                    }

                    if (animalBehaviour.GoToTarget(2.3f, true, _player.transform))
                    {
                        animalBehaviour.RotateToTarget(_player.transform);
                        if(!IsInvoking(nameof(DoRandomHeppyAnim)) && !IsInvoking(nameof(StopHappyAnim)))
                        {
                            if(animalBehaviour.GetAgent().velocity.magnitude == 0)
                            {
                                // The integer `Random.Range(1,3)` excludes the maximum, so the
                                // reaction starts after 1 or 2 seconds.
                                Invoke(nameof(DoRandomHeppyAnim), Random.Range(1,3));
                            }
                        }
                    }

                    Boring();
                }

                break;
            // Stage 1: chase the ball. An unreachable ball starts the retry coroutine; reaching
            // within 0.7 units with `_canDogTake` moves on to stage 2.
            case 1:
                if (!_doingHappyAnim)
                {
                    if (!animalBehaviour.CheckIfCanReach(gameObject.transform.position))
                    {
                        StartCoroutine(LostATrackOfABall(animalAi.AnimalInfo));
                        return true;
                    }

                    AddFunDelayed();
                    TargetToLookAt = transform;
                    if (animalBehaviour.GoToTarget(0.7f, true, transform) && _canDogTake)
                    {
                        animalAi.ActionIndex += 1;
                    }
                }

                break;
            // Stage 2: face the ball, then record the grab geometry and start the "Take Ball"
            // animation.
            case 2:
                AddFunDelayed();
                if (animalBehaviour.RotateToTarget(transform))
                {
                    if (Vector3.Distance(animalAi.AnimalInfo.Mouth.position, transform.position) > _saveGrabDistance)
                    {
                        return true;
                    }

                    var tempMouthPos = animalAi.AnimalInfo.Mouth.position;
                    tempMouthPos.y = animalAi.transform.position.y;
                    _mouthBodyDistance = Vector3.Distance(tempMouthPos, animalAi.transform.position);
                    // Shortened by 20 percent; for example, a mouth 1.0 unit ahead of the body
                    // gives 0.8.
                    _mouthBodyDistance -= (_mouthBodyDistance * 0.2f);

                    var tempPos = transform.position;
                    _myPos = transform.position;
                    tempPos.y = animalBehaviour.transform.position.y;
                    // Horizontal unit vector from the ball toward the animal, flattened to the
                    // animal's height.
                    _directionToAnimal = (animalBehaviour.transform.position - tempPos).normalized;
                    animalAi.Behaviour.Animation.Animator.Play("Take Ball", 0, 0);
                    LookAtTarget = LookingAtTarget.Off;
                    animalAi.ActionIndex += 1;
                }

                break;
            // Stage 3: hold the animal at the ball's recorded position plus the shortened mouth
            // offset toward the animal, which roughly puts the mouth over the ball. Once the ball
            // is in the mouth, the jaw opens, the location checker stops reparenting the ball, and
            // it squeaks.
            case 3:
                AddFunDelayed();
                animalBehaviour.ForceMoveToPoint(_myPos + (_directionToAnimal * _mouthBodyDistance), 5);
                if (animalBehaviour.TakeTargetToMouth(2, transform))
                {
                    LookAtTarget = LookingAtTarget.Always;
                    animalBehaviour.OpenJaw();
                    _itemInfo.LocationChecker.CanBeAssignedAsChild = false;
                    animalAi.ActionIndex += 1;
                    PlayAudio();
                }

                break;
            // Stage 4: wait until the "Take Ball" animation has ended and the animal is within 2.3
            // units of the player.
            case 4:
                AddFunDelayed();
                TargetToLookAt = null;
                if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Take Ball") &&
                    animalBehaviour.GoToTarget(2.3f, true, _player.transform))
                {
                    _holding = true;
                    animalAi.ActionIndex += 1;
                }

                break;
            // Stage 5: once facing the player, snap the ball to the mouth before release.
            case 5:
                AddFunDelayed();
                if (animalBehaviour.RotateToTarget(_player.transform))
                {
                    transform.position = animalAi.AnimalInfo.Mouth.position;
                    animalAi.ActionIndex += 1;
                }

                break;
            // Stage 6: release the ball, add 3 trust, clear the fetch flags and make the ball
            // pickable again.
            case 6:
                LookAtTarget = LookingAtTarget.Off;
                if (animalBehaviour.ReleaseTargetFromMouth(transform))
                {
                    _itemInfo.LocationChecker.CanBeAssignedAsChild = true;
                    animalBehaviour.CloseJaw();
                    animalAi.AnimalInfo.InternalState.AddTrustiness(3, "Play Ball");
                    _canDogTake = false;
                    _holding = false;
                    Pickable = true;
                    animalAi.ActionIndex = 0;

                    return false;
                }

                break;
        }

        return false;
    }

    /// <summary>
    /// If the ball is carried, returns true only once the mouth release succeeds; otherwise it
    /// releases it anyway, lets it fall free and returns true.
    /// </summary>
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (_holding)
        {
            if (animalBehaviour.ReleaseTargetFromMouth(transform))
            {
                _canDogTake = false;
                _holding = false;
                Pickable = true;
                animalAi.ActionIndex = 0;
                return true;
            }
        }
        else
        {
            animalAi.Behaviour.ReleaseTargetFromMouth(transform);
            Rb.isKinematic = false;
            ToggleGravity(true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Full reset that unbinds the animal; it dereferences `Animal`, so an animal must still be
    /// bound when this is called. It also cancels a pending grab permission from `Throw`.
    /// </summary>
    public void FinishWithAction()
    {
        Animal.Behaviour.ReleaseTargetFromMouth(transform);
        LookAtTarget = LookingAtTarget.Off;
        Animal.AnimalInfo.AnimalBehaviourController.CloseJaw();
        TargetToLookAt = null;
        _boringTimer = 0;
        Animal = null;
        Pickable = true;
        UnableToUse = true;
        _canDogTake = false;
        _holding = false;
        Rb.isKinematic = false;
        transform.parent = null;
        _doingHappyAnim = false;
        TooltipsHandler.HideAdditionalInfo();
        CancelInvoke(nameof(LetDogTakeThisToy));
    }

    /// <summary>
    /// Checked every frame while an animal is bound; boredom with "Play Ball" makes the ball
    /// unusable.
    /// </summary>
    private void CheckIfIsBored()
    {
        if (Animal == null) return;

        if (!Animal.AnimalInfo.InternalState.IsBored("Play Ball")) return;
        _signalBus.Fire(new SendNotificationEvent(TranslationKeys.AnimalIsBoredWithBall));
        UnableToUse = true;
    }

    /// <summary>
    /// Squeaks only on impacts faster than 2 units per second, then stays muted for 0.5 s.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (!_playOnCollision) return;
        if (Rb.velocity.magnitude < 2) return;

        _playOnCollision = false;
        PlayAudio();
        Invoke(nameof(EnablePlayOnCollision), 0.5f);
    }

    private void EnablePlayOnCollision()
    {
        _playOnCollision = true;
    }

    /// <summary>
    /// Needs at least one material; it sets the first renderer of every LOD level.
    /// </summary>
    private void LoadMaterialWithColor(SpecifiedColor color)
    {
        var material = _materials[0].Material;
        foreach (var mat in _materials)
        {
            if (mat.Color == color)
            {
                material = mat.Material;
                break;
            }
        }

        var lods = _lod.GetLODs();
        foreach (var lod in lods)
        {
            lod.renderers[0].sharedMaterial = material;
        }
    }

    /// <summary>
    /// Only the colour index is saved.
    /// </summary>
    public SaveLoadInfo PassSaveInfo()
    {
        return new SaveLoadInfo { Int_1 = _ballColorID };
    }

    /// <summary>
    /// Sets the tooltip shown when the held ball points at an animal. The bound animal returns
    /// early and skips the base call; dogs and puppies on a station get a red warning, and other
    /// species are forbidden without a warning.
    /// </summary>
    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        if (interactable.InteractableType == InteractableTypes.Animal)
        {
            var animalInteraction = interactable as AnimalInteraction;
            if (animalInteraction != null &&
                TryGetInteractionType(InteractableTypes.Animal, out var interaction))
            {
                if(Animal != null && animalInteraction == Animal.AnimalInfo.Interaction)
                    return;

                interaction.LeftTooltip = "";
                interaction.CursorType = CursorType.Normal;
                if (animalInteraction.AnimalInfo.Type == AnimalType.Dog || animalInteraction.AnimalInfo.Type == AnimalType.Puppy)
                {
                    if (animalInteraction.AnimalInfo.Interaction.IsOnSomeStation)
                    {
                        interaction.ActionForbidden = true;
                        interaction.Warning = TranslationKeys.HaveToBeOnEnclosure;
                        interaction.WarningColor = Color.red;
                    }
                    else
                    {
                        interaction.CursorType = CursorType.Press;
                        interaction.LeftTooltip = TranslationKeys.Play;
                        interaction.ActionForbidden = false;
                        interaction.Warning = "";
                    }
                }
                else
                {
                    interaction.ActionForbidden = true;
                    interaction.Warning = "";
                }
            }
        }
        base.ShowInteractInfoWithOtherObject(interactable);
        ShowBallAdditionalTooltip();
    }

    /// <summary>
    /// Restores the saved colour and, because `_ballColorID` is no longer -1, prevents `Initialize`
    /// from choosing a random one.
    /// </summary>
    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _ballColorID = saveLoadInfo.Int_1;
        LoadMaterialWithColor((SpecifiedColor)_ballColorID);
    }

    /// <summary>
    /// Re-shows the ball hints when projecting ends without a drop.
    /// </summary>
    public override void EndProjecting(bool dropped = true)
    {
        base.EndProjecting(dropped);
        if (!dropped)
        {
            ShowBallAdditionalTooltip();
        }
    }
    /// <summary>
    /// Shows "play with animal" while unbound and "throw" once an animal is bound; nothing is shown
    /// when the ball is not held.
    /// </summary>
    private void ShowBallAdditionalTooltip()
    {
        if (!IsHeld()) return;
        if (Animal == null)
        {
            ShowPlayWithAnimal();
            return;
        }

        ShowThrowBall();
    }
    private void ShowPlayWithAnimal()
    {
        var keyParameter = new TranslationParameter(TranslationKeys.KeyIndex,
            _keyIconHandler.GetInputIcon(InputActionIconIndexType.Interaction));
        TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, TranslationKeys.PlayBallWithAnimal, default, keyParameter);
        TooltipsHandler.ShowInfo(TooltipType.LeftAdditional, "");
    }
    private void ShowThrowBall()
    {
        TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, "");
        TooltipsHandler.ShowInfo(TooltipType.LeftAdditional, TranslationKeys.ThrowBall);
    }

    /// <summary>
    /// A held ball always gets gravity off, whatever is passed in.
    /// </summary>
    private void ToggleGravity(bool enable)
    {
        if (IsHeld())
            enable = false;
        Rb.useGravity = enable;
    }

    /// <summary>
    /// Pairs a colour with the material applied for it.
    /// </summary>
    [System.Serializable]
    private class BallMaterial
    {
        public SpecifiedColor Color;
        public Material Material;
    }
}
