/*
 * Handles a saddle item that the player can put on a horse and then ride. Use starts the
 * CheckIfHorseIsBusy coroutine. It either tweens the saddle onto the horse and parents it there
 * (PutOnHorse, then FinishPuttingOnHorse), or, if the saddle is already on, queues this object as
 * the horse's AnimalAI action. OnStartAction and Mount then set up the riding camera and the
 * center, move and rotation helper points. After that, DoActions runs one riding frame at a time:
 * steering, raycast avoidance, gait changes from the `_runs` list, stamina, slope modifiers and
 * fence jumps. Dismount, BreakAction, TakeFromHorse and FinishWithAction undo this state. The save
 * data holds the mount flag and the horse key; on load the saddle is put back instantly, and
 * riding resumes when loading completes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RenderHeads.Media.AVProVideo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AI;
using Zenject;
using Unity.Mathematics;
using RalriZa.Audio.AudioManager;

/// <summary>
/// Acts as an AnimalAI action while ridden. DoActions returns false on every frame it actually
/// drives the horse, and returns true when the animal, mount flag or saddle placement doesn't
/// match.
/// </summary>
public class Saddle : Interactable, IUsableByAnimal, ISaveLoad
{
    public bool UnableToUse { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal
    {
	get;
	set;
    }
    public bool NotInterruptible { get; set; } = true;
    public bool IsImportant { get; set; } = true;

    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }

    [SerializeField]
    private SaddleUI _saddleUI;
    /// <summary>
    /// Rotation multiplier used by RotatePointAroundHorse instead of the gait's own multiplier,
    /// when the lowest gait is selected and `_currentSpeed` is at most 0.1.
    /// </summary>
    [SerializeField]
    private float stationaryRotationMultiplier;
    /// <summary>
    /// Gaits ordered from slowest to fastest and indexed by `_currentRunIndex`. The list must not
    /// be empty: index 0 and the last entry are read directly. The last entry's MaxSpeed normalizes
    /// the bobbing curve. AdjustSpeedsToPerks rescales these entries in place.
    /// </summary>
    [SerializeField]
    private List<HorseRun> _runs;
    /// <summary>
    /// Seconds CheckIfHorseIsBusy keeps trying before it gives up, re-enables the horse AI and
    /// unblocks the player.
    /// </summary>
    [SerializeField]
    private float _maxWaitTime = 3f;
    [SerializeField]
    private float _rotationSpeed = 1f;
    /// <summary>
    /// Slerp rate at which the center point turns back to the horse's facing when there is no
    /// steering input.
    /// </summary>
    [SerializeField]
    private float _rotationCombackSpeed = 6f;
    /// <summary>
    /// Peak pitch in degrees during a jump, scaled by `_verticalRotationCurve` over the jump's
    /// normalized time.
    /// </summary>
    [SerializeField]
    private float _maxRotation = -7f;
    /// <summary>
    /// Added to the stomach bone position to place the saddle, both while tweening it on and every
    /// frame while it sits on the horse.
    /// </summary>
    [SerializeField]
    private Vector3 _puttingOnOffset = new Vector3(0f, -1.24f, 0f);
    [SerializeField]
    private Rigidbody _rigidbody;
    /// <summary>
    /// Evaluated over jump progress 0..1 and multiplied by the fence's JumpHeight to give height
    /// above the take-off point.
    /// </summary>
    [SerializeField]
    private AnimationCurve _jumpCurve = new AnimationCurve();
    [SerializeField]
    private AnimationCurve _verticalRotationCurve = new AnimationCurve();
    [SerializeField]
    private AnimationCurve _bobbingAnimationCurve = new AnimationCurve();
    [SerializeField]
    private SaddleAppearance _saddleAppearance;
    [SerializeField]
    private GameObject _cameraParent;
    [SerializeField]
    private GameObject _camera;
    [SerializeField]
    private Transform _cameraPoint;
    [SerializeField]
    private float _animationControlSpeed = 1f;
    [SerializeField]
    private float _cameraRotationSpeed = 1f;
    [SerializeField]
    private Vector3 _defaultCameraRotation;
    [SerializeField]
    private Vector2 _cameraRotationXClamp;
    [SerializeField]
    private Vector2 _cameraRotationYClamp;
    /// <summary>
    /// Lerp bounds for `_accelerationModifier`: x applies when the horse's pitch is at
    /// -`_maxRotationAngle`, y at +`_maxRotationAngle`.
    /// </summary>
    [SerializeField]
    private Vector2 _accelerationModifierBounds;
    [SerializeField]
    private Vector2 _speedModifierBounds;
    /// <summary>
    /// Pitch range in degrees that AdjustModifiers maps onto 0..1. With 30, a pitch of -30 gives 0,
    /// level gives 0.5 and +30 gives 1.
    /// </summary>
    [SerializeField]
    private float _maxRotationAngle = 30f;
    /// <summary>
    /// A Door obstacle hit by the forward fence ray is only notified within this distance; other
    /// obstacles are notified at any hit distance.
    /// </summary>
    [SerializeField]
    private float _distanceToOpenDoor = 3f;
    /// <summary>
    /// AdjustRayAngles copies the outside or inside angle and length factor into `_maxRayAngle` and
    /// `_currentLengthMod` every riding frame.
    /// </summary>
    [SerializeField]
    private float _maxRayAngleOutside = 45f;
    [SerializeField]
    private float _maxRayAngleInside = 10f;
    [SerializeField]
    private float _insideRayLengthMod = 0.3f;
    [SerializeField]
    private float _outsideRayLengthMod = 1f;
    [SerializeField]
    [Range(0, 90)]
    private float _maxRayAngle = 45f;
    [SerializeField]
    private float _maxRayDistance = 5f;
    [SerializeField]
    private float _shortRayDistance = 3f;
    [SerializeField]
    private float raycastHeight = 0.5f;
    /// <summary>
    /// Divides the clamped steering vector. With a clamp of 10 and a mass of 50, steering adds at
    /// most 0.2 to the velocity per frame before renormalizing.
    /// </summary>
    [SerializeField]
    private float _steeringMass = 50f;
    [SerializeField]
    private LayerMask _fenceLayer;
    [SerializeField]
    private LayerMask _raycastMask;
    /// <summary>
    /// Sets the angular step of the side rays as (int)(`_maxRayAngle` / `_raysPerSide`). For
    /// example, 45 and 3 give a step of 15, so rays are cast at 15 and 30 degrees; 45 itself is
    /// excluded by the strict comparison.
    /// </summary>
    [SerializeField]
    private int _raysPerSide;
    [SerializeField]
    private LayerMask _verticalRaycastMask;
    /// <summary>
    /// Ground normals at or above this angle from vertical, found by the cliff rays, make the horse
    /// stop.
    /// </summary>
    [SerializeField]
    private float _maxSlopeAngle;
    /// <summary>
    /// Length of the downward cliff rays. A first probe that finds no ground within it counts as a
    /// drop.
    /// </summary>
    [SerializeField]
    private float _downModifier;
    /// <summary>
    /// If the horse has this perk, its characteristics scale the maximum stamina and every gait's
    /// MaxSpeed while the saddle is on.
    /// </summary>
    [SerializeField]
    private AnimalPerk _likesRiding;
    [SerializeField]
    [Range(0.5f, 1.2f)]
    private float _likesRidingModifier = 1.2f;
    /// <summary>
    /// Horses with this perk get no Fun gain from riding.
    /// </summary>
    [SerializeField]
    private AnimalPerk _doesntLikeRiding;
    [SerializeField]
    [Range(0.5f, 1.2f)]
    private float _doesntLikeRidingModifier = 0.85f;
    [SerializeField]
    private AnimalPerk _endurance;
    /// <summary>
    /// Fun added per second of riding, through AdjustHorseFun.
    /// </summary>
    [SerializeField]
    private float _funModifier;

    [Inject] private readonly InputData _input;
    [Inject] private readonly PlayerInfo _playerInfo;
    [Inject] private readonly InputController _inputController;
    [Inject] private readonly MyAnimalsDataBase _animalsDataBase;

    private float _mouseInputX;
    private float _mouseInputY;

    /// <summary>
    /// Starts at 100 and is multiplied by the riding perk's stamina modifier while the saddle is
    /// on, then divided back when it comes off.
    /// </summary>
    private float _maxStamina = 100f;
    private float _currentStamina;
    /// <summary>
    /// Commanded speed that is smoothed toward the current gait's target. ActualSpeed is instead
    /// measured from the horse's displacement each frame.
    /// </summary>
    private float _currentSpeed;
    public float CurrentSpeed
    {
	get => _currentSpeed;
	set => _currentSpeed = value;
    }

    /// <summary>
    /// Velocity state that SmoothDamp carries between frames. It is reset to 0 in FinishWithAction.
    /// </summary>
    private float _currentSpeedVelocity;
    /// <summary>
    /// Both modifiers come from the horse's pitch in AdjustModifiers. They divide the smoothing
    /// time and multiply the top speed in Move.
    /// </summary>
    private float _accelerationModifier = 1f;
    private float _maxSpeedModifier = 1f;
    private float _mouseDelta;
    /// <summary>
    /// Scales the ray direction vectors. Unity normalizes a Ray's direction, so cast lengths come
    /// only from the distance arguments.
    /// </summary>
    private float _avoidanceDistance = 10f;
    /// <summary>
    /// Factor for both ray distances: the outside value in a horse run or with no known location,
    /// the inside value elsewhere.
    /// </summary>
    private float _currentLengthMod = 1f;
    public float ActualSpeed { get; set; }

    private MeshFilter _meshFilter;

    /// <summary>
    /// Child of `_horseCenterPoint`, 6.25 units ahead of it. Turning the center point swings this
    /// point around the horse, and steering always heads toward it.
    /// </summary>
    private Transform _movePoint;
    /// <summary>
    /// Also a child of the center point, 6.25 units ahead. Move turns the horse toward it while
    /// slowing down.
    /// </summary>
    private Transform _horseRotationPoint;
    /// <summary>
    /// Created on mount, moved to the horse's position every riding frame, and used as the origin
    /// of the avoidance, ground and cliff rays.
    /// </summary>
    private GameObject _horseCenterPoint;
    private Transform _animalModelTransform => Animal.Behaviour.transform;
    private int _currentRunIndex;

    private Animator _animator;
    private Reins _reins;
    private HorseAnimationController _horseAnimationController;

    private Vector3 _velocity;
    /// <summary>
    /// Horse position from the previous frame, used by SetSpeed to measure ActualSpeed.
    /// </summary>
    private Vector3 _lastPosition = Vector3.zero;

    /// <summary>
    /// `_isOnHorse` means the saddle is attached to a horse. `_isMounted` means the player rides
    /// it, or, after loading, that riding should resume.
    /// </summary>
    private bool _isOnHorse;
    private bool _isMounted;
    private bool _isJumping;
    /// <summary>
    /// Cleared at the start of every CalculateAvoidance and set again by close ray hits or cliff
    /// checks. While set, forward input no longer accelerates.
    /// </summary>
    private bool _stopping;
    /// <summary>
    /// Set by StopHorse so HandleRunChanged keeps the stop status on the UI. HandleInput clears it
    /// at the start of the next frame.
    /// </summary>
    private bool _forceStopping;

    private bool _hitForward;
    private bool _hitLeft;
    private bool _hitRight;
    private bool _shortHitLeft;
    private bool _shortHitRight;
    /// <summary>
    /// True only between HandleSuccesfulMount and Dismount. It gates all rider input.
    /// </summary>
    private bool _queryInput;
    private bool _canTurnLeft;
    private bool _canTurnRight;
    private int IsRiding = Animator.StringToHash("IsRiding");
    /// <summary>
    /// Built in Mount from the horse agent's type and the "Walkable" area bit. Dismount uses it to
    /// find a standing spot.
    /// </summary>
    private NavMeshQueryFilter navmeshFilter;

    private Ray _ahead;
    private Ray _leftRay;
    private Ray _rightRay;

    public AnimalNeedType ImpatienceNeedTypeModifier
    {
	get;
	set;
    }

    public ImpatienceThreshold ImpatienceThreshold
    {
	get;
	set;
    }

    /// <summary>
    /// The saddle can't be picked up while someone rides it.
    /// </summary>
    public override bool AbleToPickup()
    {
	return !_isMounted && Pickable;
    }

    /// <summary>
    /// Both distances shrink or grow together through `_currentLengthMod`. For example, 5 × 0.3
    /// gives 1.5 inside.
    /// </summary>
    private float GetMaxRayDistance
	=> _maxRayDistance * _currentLengthMod;

    private float GetShortRayDistance
	=> _shortRayDistance * _currentLengthMod;

    /// <summary>
    /// Reads the horse in Animal, so it may only be used while Animal is set.
    /// </summary>
    private bool _changeHorseFun => !Animal.AnimalInfo.Parameters.GetAllPerks().Contains(_doesntLikeRiding);


    /// <summary>
    /// Keeps the saddle on the stomach bone every frame while it is attached, whether or not anyone
    /// rides.
    /// </summary>
    private void Update()
    {
	AdjustPostionAndRotationOnHorse();
    }

    protected override void OnEnable()
    {
	// TryMountOnLoad must run after loading so that a saddle saved as mounted puts the player back
	// on its horse.
	_signalBus.Subscribe<LoadingCompletedEvent>(TryMountOnLoad);
    }

    protected override void OnDisable()
    {
	_signalBus.Unsubscribe<LoadingCompletedEvent>(TryMountOnLoad);
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
	base.ShowInteractInfoWithOtherObject(interactable);

	if (interactable.InteractableType != InteractableTypes.Animal)
	    return;

	AnimalType type = ((AnimalInteraction)interactable).AnimalInfo.Type;
    }

    public override void Use()
    {
	// Records the position used as the previous position for the first ActualSpeed measurement.
	_lastPosition = transform.position;

	// Focusing the saddle itself means it is already on a horse (UseSelf). Focusing a horse means
	// it should be put on or ridden (UseAnimal).
	Interactable currentFocus = _player.FocusedInteractable();

	if (currentFocus == this)
	    UseSelf();
	else
	{
	    // Holding any other item blocks use. Holding this saddle, or nothing, is allowed.
	    if (_player.HeldInteractable() != null && _player.HeldInteractable() != this)
		return;

	    if (currentFocus.InteractableType == InteractableTypes.Animal)
		UseAnimal();
	}
    }

    public override void ShowInfo()
    {
	// While the saddle isn't on a horse it can't be clicked as a mount target.
	if (!_isOnHorse)
	{
	    Clickable = false;
	    TooltipsHandler.SetWarningOnOver("", Color.red);
	}
	else
	{
	    if (!Animal.AnimalInfo.AnimalEquipment.HasEquipmentPart(InteractableTypes.HorseBridle))
	    {
		Clickable = false;

		TooltipsHandler.SetWarningOnOver(TranslationKeys.CantMountWithoutReins, Color.red);
		TooltipsHandler.SetLeftTooltip("");
	    }
	    else
	    {
		if (Animal.AnimalInfo.AnimalEquipment.GetInteractableOfType(InteractableTypes.HorseBridle).GetComponent<BridleSaddle>() == null)
		{
		    Clickable = false;

		    TooltipsHandler.SetCursor(CursorType.NoInteraction);
		    TooltipsHandler.SetWarningOnOver(TranslationKeys.CantMountWithoutReins, Color.red);
		    TooltipsHandler.SetLeftTooltip("");
		}
		else
		{
		    // Mounting needs a bridle with a BridleSaddle component and empty hands. With the
		    // saddle held, the cursor shows Grab instead of Mount.
		    Clickable = _player.HeldInteractable() == null;

		    TooltipsHandler.SetCursor(
			 _player.HeldInteractable() == null ? CursorType.Mount : CursorType.Grab);
		    TooltipsHandler.SetWarningOnOver("", Color.white);
		    TooltipsHandler.SetLeftTooltip(TranslationKeys.MountHorse);
		}
	    }

	    if (_player.HeldInteractable() != null && _player.HeldInteractable() != this)
	    {
		Clickable = false;
		TooltipsHandler.SetCursor(CursorType.NoInteraction);
	    }
	}

	base.ShowInfo();
    }

    /// <summary>
    /// Mount reads Animal before the assignment below, so Animal must already hold this horse, as
    /// set by FinishPuttingOnHorse or LoadSaddle.
    /// </summary>
    public void OnStartAction(AnimalAI animalAi)
    {
	Mount(animalAi.AnimalInfo);

	Animal = animalAi;
	animalAi.AnimalInfo.InternalState.CheckWhim(AnimalCraving.Ride);
	animalAi.Behaviour.ManualAccelerationHandling = true;
	// With the agent's position and rotation updates off, this class drives the horse transform
	// directly while riding.
	Animal.Behaviour.GetAgent().updateRotation = false;
	Animal.Behaviour.GetAgent().updatePosition = false;
	_currentStamina = _maxStamina;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
	if (animalAi != Animal)
	    return true;

	if (!_isMounted)
	    return true;

	if (!_isOnHorse)
	    return true;

	// The order matters. The saddle and center point are synced first, then Move uses last frame's
	// input and ray results, and SetSpeed measures the displacement that Move just applied.
	SetPositionAndRotation();

	_horseAnimationController.SetIdle(0);

	// Kept kinematic every frame so physics never pushes the saddle off the horse.
	_rigidbody.isKinematic = true;

	if (_horseCenterPoint != null)
	    _horseCenterPoint.transform.position = animalAi.transform.position;

	Move(animalBehaviour, animalAi);

	HandleAnimations();
	HandleInput(animalAi);
	CheckForObstacles();
	SetSpeed();

	AdjustHorseFun();

	HandleStamina();
	AdjustModifiers();
	AdjustRayAngles();

	return false;
    }

    /// <summary>
    /// Raises Fun by deltaTime × `_funModifier` per frame. For example, a modifier of 2 adds about
    /// 2 per second of riding.
    /// </summary>
    private void AdjustHorseFun()
    {
	if (!_changeHorseFun)
	    return;

	AnimalInternalState internalState = Animal.AnimalInfo.InternalState;
	internalState.SetState(internalState.Fun + Time.deltaTime * _funModifier, AnimalNeedType.Fun);
    }

    /// <summary>
    /// Interrupting the action dismounts the rider and reports the action as finished.
    /// </summary>
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
	Dismount(animalAi.AnimalInfo);
	return true;
    }

    /// <summary>
    /// Puts the horse back under navigation control. It teleports the horse and its agent to the
    /// center point, restores agent updates and the AI, resets all speed state and destroys the
    /// helper objects. TakeFromHorse calls it after clearing Animal, so in that path only the reset
    /// and cleanup run.
    /// </summary>
    public void FinishWithAction()
    {
	if (Animal != null)
	{
	    if (Animal.Behaviour.GetAgent().enabled)
		Animal.Behaviour.ToggleAgent(false);

	    Animal.Behaviour.ManualAccelerationHandling = false;

	    if (_horseCenterPoint != null)
		Animal.transform.position = _horseCenterPoint.transform.position;

	    if (_horseCenterPoint != null)
		Animal.Behaviour.GetAgent().nextPosition = _horseCenterPoint.transform.position;

	    Animal.Behaviour.GetAgent().updateRotation = true;
	    Animal.Behaviour.GetAgent().updatePosition = true;

	    Animal.AnimalInfo.AnimalBehaviourController.ToggleAgent(true);
	    Animal.EnableAI(true);

	    if (_horseCenterPoint != null)
		Animal.transform.position = _horseCenterPoint.transform.position;
	}

	_velocity = Vector3.zero;
	_currentSpeedVelocity = 0;
	_currentSpeed = 0;
	_currentRunIndex = 0;

	if (_horseRotationPoint != null)
	    Destroy(_horseRotationPoint.gameObject);

	_saddleUI.gameObject.SetActive(false);

	if (_horseCenterPoint != null)
	    Destroy(_horseCenterPoint);

	if (_movePoint != null)
	    Destroy(_movePoint);
    }

    public override void OnPickUp()
    {
	// Picking the saddle up ends any riding first. If it was on a horse, it is also detached
	// there.
	_isMounted = false;

	if (_isOnHorse)
	{
	    _isOnHorse = false;
	    TakeFromHorse();
	}

	base.OnPickUp();
    }

    /// <summary>
    /// First probes the ground 1.5 × SafeDistance ahead of the horse; finding no ground within
    /// `_downModifier` means a drop, and the horse stops. Then five more probes run from the center
    /// point at 1.0, 1.6, 2.2, 2.8 and 3.4 units ahead. Probes that miss are skipped, and the first
    /// slope at or above `_maxSlopeAngle` stops the horse.
    /// </summary>
    private void CheckForCliffs()
    {
	Debug.DrawRay(Animal.transform.position + Vector3.up + Animal.Behaviour.transform.forward * Animal.Behaviour.SafeDistance * 1.5f,
			 Vector3.down * 1.5f, Color.red);

	if (!Physics.Raycast(
			 Animal.transform.position + Vector3.up + Animal.Behaviour.transform.forward * Animal.Behaviour.SafeDistance * 1.5f,
			 Vector3.down,
			 out RaycastHit cliffHit, _downModifier, _verticalRaycastMask, QueryTriggerInteraction.Ignore))
	{
	    _stopping = true;
	    return;
	}

	LayerMask.LayerToName(cliffHit.collider.gameObject.layer);

	for (int i = 0; i < 5; i++)
	{
	    Debug.DrawRay(
		    _horseCenterPoint.transform.position + Vector3.up + _animalModelTransform.forward + _animalModelTransform.forward * 0.6f * i,
		    Vector3.down * _downModifier, Color.red);

	    if (!Physics.Raycast(
			     _horseCenterPoint.transform.position + Vector3.up + _animalModelTransform.forward +
			     _animalModelTransform.forward * 0.6f * i,
			     Vector3.down, out RaycastHit hit, _downModifier, _verticalRaycastMask, QueryTriggerInteraction.Ignore))
		continue;

	    if (Vector3.Angle(hit.normal, Vector3.up) >= _maxSlopeAngle)
	    {
		_stopping = true;
		break;
	    }
	}
    }

    private void SetPositionAndRotation()
    {
	Vector3 stomach = Animal.AnimalInfo.Bones.GetCharacteristicBoneTransform(CharacteristicBoneName.Stomach).position + _puttingOnOffset;
	transform.position = stomach;
	transform.rotation = Animal.AnimalInfo.transform.rotation;
    }

    /// <summary>
    /// Movement animation plays only above 0.1 commanded speed. The saddle's IsRiding flag turns on
    /// above 0.5. The saddle animator speed is ActualSpeed × `_animationControlSpeed` × the bobbing
    /// curve at ActualSpeed / the top gait's MaxSpeed. For example, 5 out of a top speed of 10
    /// samples the curve at 0.5.
    /// </summary>
    private void HandleAnimations()
    {
	Animal.Behaviour.Animation.ForceMovementAnimation(_currentSpeed > 0.1f ? ActualSpeed : 0);
	_animator.SetBool(IsRiding, _currentSpeed > 0.5f);

	_animator.speed = ActualSpeed * _animationControlSpeed * _bobbingAnimationCurve.Evaluate(ActualSpeed / _runs[_runs.Count - 1].MaxSpeed);
    }

    private void SetSpeed()
    {
	// Measured speed in units per second. For example, moving 0.1 in a 0.02 s frame gives 5.
	ActualSpeed = (Animal.transform.position - _lastPosition).magnitude / Time.deltaTime;

	if (_currentSpeed <= 0.5f)
	    _saddleUI.SetStatus(SaddleUIStatus.Standing);

	_lastPosition = Animal.transform.position;
    }

    /// <summary>
    /// Starts a jump only while ridden with a center point, on a trigger tagged "Horse Jump" that
    /// has a HorseFenceCollider, and only if its fence can sample a landing point for the current
    /// ActualSpeed.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
	if (Animal == null)
	    return;

	if (!other.CompareTag("Horse Jump"))
	    return;

	if (!other.gameObject.TryGetComponent(out HorseFenceCollider horseFenceCollider))
	    return;

	if (!_horseCenterPoint)
	    return;

	if (!horseFenceCollider.Fence.SampleEndPosition(_horseCenterPoint.transform, out Vector3 endPosition, ActualSpeed))
	    return;

	StartCoroutine(Jump(horseFenceCollider.Fence, endPosition));
    }

    protected override void Initialize()
    {
	base.Initialize();
    }

    protected override void InitializeAtAwake()
    {
	base.InitializeAtAwake();
	_meshFilter = GetComponentInChildren<MeshFilter>();
	_animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Adds the current gait's StaminaModifier per second and clamps to 0..`_maxStamina`. For
    /// example, -5 per second empties 100 in 20 s. On reaching 0 the horse drops one gait, and
    /// stamina is set to 1 so it can't drop again on the very next frame.
    /// </summary>
    private void HandleStamina()
    {
	_currentStamina = Mathf.Clamp(
		 _currentStamina + _runs[_currentRunIndex].StaminaModifier * Time.deltaTime,
		 0, _maxStamina);

	if (_currentStamina == 0)
	{
	    DecreaseSpeed();
	    _currentStamina = 1;
	}

	UpdateStaminaUI();
    }

    private void AdjustPostionAndRotationOnHorse()
    {
	if (!_isOnHorse)
	    return;

	if (Animal == null)
	    return;

	Vector3 stomach = Animal.AnimalInfo.Bones.GetCharacteristicBoneTransform(CharacteristicBoneName.Stomach).position + _puttingOnOffset;
	transform.position = stomach;
	transform.rotation = Animal.AnimalInfo.transform.rotation;
    }

    private void UpdateStaminaUI()
    {
	_saddleUI.SetStaminaBar(_currentStamina / _maxStamina);
    }

    /// <summary>
    /// Skipped during a jump and before the helper points exist. The horse only moves when the
    /// commanded speed is at least 0.15. Its height snaps to the ground under the center point, and
    /// it keeps its current height if the ray finds nothing within 5 units.
    /// </summary>
    private void Move(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
	if (_isJumping)
	    return;

	if (_movePoint == null)
	    return;

	if (_horseCenterPoint == null)
	    return;

	HandleSteering();

	Vector3 movePosition = animalAi.transform.position;

	if (_velocity.magnitude >= 0.25f)
	    animalBehaviour.RotateToPoint(_horseCenterPoint.transform.position + _velocity, _rotationSpeed);


	movePosition = movePosition + _velocity * Time.deltaTime;

	// Snaps the ground height from a ray below the center point. When nothing is hit, the current
	// height is kept.
	if (Physics.Raycast(_horseCenterPoint.transform.position + Vector3.up * 0.5f, Vector3.down,
			 out RaycastHit hit, 5f, _verticalRaycastMask))
	    movePosition.y = hit.point.y;

	if (_currentSpeed >= 0.15f)
	    animalAi.transform.position = movePosition;

	// Strong forward input accelerates toward the gait's MaxSpeed × `_maxSpeedModifier`, unless an
	// obstacle is straight ahead. A higher `_accelerationModifier` shortens the SmoothDamp time
	// and so speeds up acceleration.
	if (_input.VerticalMovement > 0.6f && !_stopping)
	{
	    if (_hitForward)
		return;

	    _currentSpeed = Mathf.SmoothDamp(_currentSpeed, _runs[_currentRunIndex].MaxSpeed * _maxSpeedModifier, ref _currentSpeedVelocity,
					    Time.deltaTime * _runs[_currentRunIndex].Acceleration / _accelerationModifier);

	    return;
	}

	// In every other case the horse turns toward the rotation point and slows. While `_stopping`
	// is set it uses a short 0.35 × deltaTime smoothing time, so it brakes harder than the gait's
	// normal deceleration.
	if ((_input.VerticalMovement > 0.6f && _stopping) || _input.VerticalMovement < 0.6f)
	{
	    animalBehaviour.RotateToPoint(_horseRotationPoint.position, _rotationSpeed);
	    _currentSpeed = Mathf.SmoothDamp(_currentSpeed, 0, ref _currentSpeedVelocity,
					    _stopping
						    ? Time.deltaTime * 0.35f
						    : Time.deltaTime * _runs[_currentRunIndex].DecelerationSpeed);

	    AdjustHorseRunToCurrentSpeed();
	}
    }

    /// <summary>
    /// Builds a desired velocity toward the move point at the gait's MaxSpeed and subtracts the
    /// current velocity. The result is clamped to 10 and divided by `_steeringMass`, then the sum
    /// is renormalized to `_currentSpeed` on the horizontal plane. CalculateAvoidance may turn the
    /// center point in between, but that only changes the direction used next frame.
    /// </summary>
    private void HandleSteering()
    {
	_velocity = Vector3.Normalize(_movePoint.position - _horseCenterPoint.transform.position) * _currentSpeed;

	Vector3 steering = Vector3.Normalize(_movePoint.position - _horseCenterPoint.transform.position) * _runs[_currentRunIndex].MaxSpeed - _velocity;

	CalculateAvoidance();

	steering = Vector3.ClampMagnitude(steering, 10f);

	steering /= _steeringMass;

	_velocity = (_velocity + steering).normalized * _currentSpeed;
	_velocity.y = 0f;
    }

    /// <summary>
    /// All three rays start at `raycastHeight` above the center point. The forward ray uses the
    /// gait's AvoidanceModifier, and a forward hit within the short distance makes the horse stop.
    /// The side rays and cliff checks follow.
    /// </summary>
    private void CalculateHits()
    {
	_ahead.origin = _horseCenterPoint.transform.position + Vector3.up * raycastHeight;
	_rightRay.origin = _horseCenterPoint.transform.position + Vector3.up * raycastHeight;
	_leftRay.origin = _horseCenterPoint.transform.position + Vector3.up * raycastHeight;

	_ahead.direction = (_velocity.normalized) * _avoidanceDistance;

	Debug.DrawRay(_ahead.origin, _ahead.direction * 6, Color.red);

	_shortHitLeft = false;
	_shortHitRight = false;
	_hitLeft = false;
	_hitRight = false;

	bool hit = Physics.Raycast(_ahead, out RaycastHit hit1,
			 GetMaxRayDistance * _runs[_currentRunIndex].AvoidanceModifier,
			 _raycastMask, QueryTriggerInteraction.Ignore);

	_hitForward = hit;

	if (Vector3.Distance(hit1.point, _horseCenterPoint.transform.position) <= GetShortRayDistance)
	    _stopping = true;

	CalculateHorizontalRays();
	CheckForCliffs();
    }

    /// <summary>
    /// Each side keeps sweeping wider angles until its first hit, so `_hitLeft` and `_hitRight`
    /// report a hit at any tested angle. A hit within 90% of the long distance sets the side's near
    /// flag, and one within 65% of the short distance makes the horse stop.
    /// </summary>
    private void CalculateHorizontalRays()
    {
	for (int i = (int)(_maxRayAngle / _raysPerSide); i < _maxRayAngle; i += (int)(_maxRayAngle / _raysPerSide))
	{
	    if (!_hitRight)
	    {
		_rightRay.direction = Quaternion.Euler(0, i, 0) * _velocity.normalized * _avoidanceDistance * 0.5f;

		_hitRight = Physics.Raycast(_rightRay, out RaycastHit rightHit, GetMaxRayDistance, _raycastMask, QueryTriggerInteraction.Ignore);

		if (Vector3.Distance(rightHit.point, _horseCenterPoint.transform.position) <= GetMaxRayDistance * 0.9f)
		    _shortHitRight = true;

		if (Vector3.Distance(rightHit.point, _horseCenterPoint.transform.position) <= GetShortRayDistance * 0.65f)
		    _stopping = true;

		Debug.DrawRay(_ahead.origin, _rightRay.direction * GetMaxRayDistance, Color.red);
	    }

	    if (!_hitLeft)
	    {
		_leftRay.direction = Quaternion.Euler(0, -i, 0) * _velocity.normalized * _avoidanceDistance * 0.5f;

		_hitLeft = Physics.Raycast(_leftRay, out RaycastHit leftHit, GetMaxRayDistance, _raycastMask, QueryTriggerInteraction.Ignore);

		if (Vector3.Distance(leftHit.point, _horseCenterPoint.transform.position) <= GetMaxRayDistance * 0.9f)
		    _shortHitLeft = true;

		if (Vector3.Distance(leftHit.point, _horseCenterPoint.transform.position) <= GetShortRayDistance * 0.65f)
		    _stopping = true;

		Debug.DrawRay(_ahead.origin, _leftRay.direction * GetMaxRayDistance, Color.red);
	    }
	}

	// Perpendicular rays decide whether a full turn is possible. An obstacle tagged "Horse Jump"
	// doesn't block the turn, because it can be jumped.
	_rightRay.direction = Quaternion.Euler(0, 90, 0) * _velocity.normalized * _avoidanceDistance * 0.5f;

	_canTurnRight = !Physics.Raycast(_rightRay, out RaycastHit rightObstacle, GetMaxRayDistance * _runs[_currentRunIndex].AvoidanceModifier,
					 _raycastMask, QueryTriggerInteraction.Ignore);

	if (!_canTurnRight && rightObstacle.collider.tag == "Horse Jump")
	    _canTurnRight = true;

	_leftRay.direction = Quaternion.Euler(0, -90, 0) * _velocity.normalized * _avoidanceDistance * 0.5f;

	_canTurnLeft = !Physics.Raycast(_leftRay, out RaycastHit leftObstacle, GetMaxRayDistance * _runs[_currentRunIndex].AvoidanceModifier,
					_raycastMask, QueryTriggerInteraction.Ignore);

	if (!_canTurnLeft && leftObstacle.collider.tag == "Horse Jump")
	    _canTurnLeft = true;
    }

    /// <summary>
    /// Runs only while the rider gives no steering input. With an obstacle straight ahead and a
    /// side open, it turns the center point a full step, preferring right. Otherwise a near
    /// obstacle on one side nudges the turn a quarter step away from it.
    /// </summary>
    private void CalculateAvoidance()
    {
	_stopping = false;
	CalculateHits();

	if (_input.HorizontalMovement != 0 || _mouseInputX != 0)
	    return;

	if (_hitForward)
	{
	    if (_canTurnLeft || _canTurnRight)
	    {
		RotatePointAroundHorse(_canTurnRight ? 1 : -1);
		return;
	    }
	}

	if (_shortHitLeft && !_hitForward)
	    RotatePointAroundHorse(0.25f);

	if (_shortHitRight && !_hitForward)
	    RotatePointAroundHorse(-0.25f);

	AdjustHorseRunToCurrentSpeed();
    }

    /// <summary>
    /// Drops one gait when the measured speed has fallen to or below the next lower gait's
    /// MaxSpeed. For example, with maxima 2, 5 and 9, gait 2 at 4.5 drops to gait 1. At gait 0, or
    /// when ActualSpeed is NaN, it only refreshes the UI status.
    /// </summary>
    private void AdjustHorseRunToCurrentSpeed()
    {
	if (_currentRunIndex == 0)
	{
	    HandleRunChanged();
	    return;
	}

	if (float.IsNaN(ActualSpeed))
	{
	    HandleRunChanged();
	    return;
	}

	if (ActualSpeed <= _runs[_currentRunIndex - 1].MaxSpeed)
	{
	    _currentRunIndex = Mathf.Clamp(_currentRunIndex - 1, 0,
					   _runs.Count - 1);
	    HandleRunChanged();
	}
    }

    private void HandleInput(AnimalAI animalAi)
    {
	if (!_queryInput)
	    return;

	_forceStopping = false;

	// Dismounting ends the frame's input handling, so no steering or speed input is applied
	// afterwards.
	if (_input.DismountHorse && _isMounted)
	{
	    Dismount(animalAi.AnimalInfo);

	    return;
	}

	SetInputValues();
	HandleRotationInput();
	HandleSpeedInputs();
    }

    /// <summary>
    /// Horizontal look input, divided by smoothDeltaTime and clamped to -1..1, becomes the steering
    /// value. Holding the secondary interaction zeroes it, so the rider can look around with the
    /// camera without turning the horse.
    /// </summary>
    private void SetInputValues()
    {
	_mouseInputX = 0;
	_mouseInputY = 0;

	RotateCamera();
	var input = _inputController.LookWithSensivitySetting();
	_mouseInputX = input.x / Time.smoothDeltaTime;
	_mouseInputX = math.clamp(_mouseInputX, -1, 1);

	if (_input.InteractionSecondaryIsHeld)
	    _mouseInputX = 0;
    }

    /// <summary>
    /// Keyboard steering takes priority over mouse steering. With neither, the center point slerps
    /// back to the horse's facing.
    /// </summary>
    private void HandleRotationInput()
    {
	if (_input.HorizontalMovement != 0 || _mouseInputX != 0)
	    RotatePointAroundHorse(_input.HorizontalMovement != 0 ? _input.HorizontalMovement : _mouseInputX);
	else
	{
	    if (!_movePoint)
		return;

	    _horseCenterPoint.transform.rotation = Quaternion.Slerp(_horseCenterPoint.transform.rotation, Animal.transform.rotation,
										      Time.deltaTime * _rotationCombackSpeed);
	}
    }

    /// <summary>
    /// Backward input stops the horse, sprint raises the gait by one, and crouch lowers it by one.
    /// </summary>
    private void HandleSpeedInputs()
    {
	if (_input.VerticalMovement < 0f)
	    StopHorse();

	if (_input.IsRunningPressed)
	    Accelerate();

	if (_input.CrouchPressed)
	    DecreaseSpeed();
    }

    /// <summary>
    /// Euler angles above 180 are shifted into negative values before clamping, so that 350 becomes
    /// -10 and stays within a range such as -30..30.
    /// </summary>
    private void RotateCamera()
    {
	Vector2 input = _inputController.LookWithSensivitySetting();

	_mouseInputX = input.x / Time.smoothDeltaTime;
	_mouseInputY = input.y / Time.smoothDeltaTime;

	Vector3 cameraRotationDelta = new Vector3(-_mouseInputY, _mouseInputX, 0) * _cameraRotationSpeed;

	Vector3 currentCameraRotation = _camera.transform.localRotation.eulerAngles + cameraRotationDelta;

	currentCameraRotation.x = currentCameraRotation.x > 180 ? currentCameraRotation.x - 360 : currentCameraRotation.x;
	currentCameraRotation.y = currentCameraRotation.y > 180 ? currentCameraRotation.y - 360 : currentCameraRotation.y;

	currentCameraRotation.x = math.clamp(currentCameraRotation.x, _cameraRotationXClamp.x, _cameraRotationXClamp.y);
	currentCameraRotation.y = math.clamp(currentCameraRotation.y, _cameraRotationYClamp.x, _cameraRotationYClamp.y);

	_camera.transform.localRotation = Quaternion.Euler(currentCameraRotation);
    }

    /// <summary>
    /// Casts up to 10 hits forward at height 1 from the horse's position, over twice the long ray
    /// distance, against the fence layer. Empty slots and the saddle's own collider are skipped.
    /// Every HorseObstacle hit is notified, except doors, which are notified only within
    /// `_distanceToOpenDoor`.
    /// </summary>
    private void CheckForObstacles()
    {
	if (!Animal)
	    return;

	if (!_horseCenterPoint || !_movePoint)
	    return;

	var hits = new RaycastHit[10];
	Ray ray = new Ray(new Vector3(Animal.transform.position.x, 1,
				      Animal.transform.position.z),
			  _horseCenterPoint.transform.forward);
	int count = Physics.RaycastNonAlloc(ray, hits, GetMaxRayDistance * 2, _fenceLayer);

	if (count == 0)
	    return;

	foreach (RaycastHit hit in hits)
	{
	    if (hit.collider == null)
		continue;

	    if (hit.collider.gameObject == gameObject)
		continue;

	    if (!hit.collider.gameObject.TryGetComponent(out HorseObstacle horseObstacle))
		continue;

	    if (horseObstacle as Door != null)
	    {
		if (Vector3.Distance(hit.point, _horseCenterPoint.transform.position) <= _distanceToOpenDoor)
		    horseObstacle.OnDetect(this);
	    }
	    else
		horseObstacle.OnDetect(this);
	}
    }

    /// <summary>
    /// Moves the horse along a lerp to the landing point over 5 / speed seconds; for example, at
    /// speed 5 the jump lasts 1 s. Height follows the jump curve from the take-off height, and
    /// pitch follows the rotation curve. The saddle animator is off during the jump, and the speed
    /// and velocity saved at take-off are restored afterwards.
    /// </summary>
    private IEnumerator Jump(HorseFence fence, Vector3 endPosition)
    {
	if (_isJumping)
	    yield break;

	_isJumping = true;

	_saddleUI.SetStatus(SaddleUIStatus.Jump);

	_animator.enabled = false;

	float timer = 0f;
	float speed = _currentSpeed;
	Vector3 tempVelocity = _velocity;
	float duration = 1 / speed * 5;

	((HorseBehaviourController)Animal.Behaviour).HorseAnimation.Jump();
	Vector3 startPos = Animal.transform.position;

	Vector3 pos = Animal.transform.position;

	while (timer <= duration)
	{
	    Vector3 currentRot = Animal.transform.rotation.eulerAngles;
	    pos = Vector3.Lerp(startPos, endPosition, timer / duration);

	    // Sets Y to the start height plus the curve times the fence height, so the arc is
	    // measured from the take-off ground.
	    pos.y = startPos.y + _jumpCurve.Evaluate(timer / duration) * fence.JumpHeight;
	    currentRot.x = _verticalRotationCurve.Evaluate(timer / duration) * _maxRotation;

	    Animal.transform.position = pos;
	    Animal.transform.rotation = Quaternion.Euler(currentRot);

	    timer += Time.deltaTime;

	    yield return null;
	}

	Animal.Behaviour.Animation.ForceMovementAnimation(_currentSpeed, 0f);

	_horseCenterPoint.transform.rotation = Animal.transform.rotation;
	Animal.Behaviour.RotateToPoint(_horseCenterPoint.transform.position + _velocity, 0);

	HandleRunChanged();

	_velocity = tempVelocity;

	_isJumping = false;

	_currentSpeed = speed;

	_animator.enabled = true;
    }

    /// <summary>
    /// Only acts above 0.5 commanded speed. It selects the lowest gait and sets `_forceStopping`
    /// before calling HandleRunChanged, so the UI keeps the stop status instead of the gait status.
    /// </summary>
    private void StopHorse()
    {
	if (_currentSpeed <= 0.5f)
	    return;

	_currentRunIndex = 0;
	_forceStopping = true;
	_currentSpeed = Mathf.Lerp(_currentSpeed, 0, 0.45f * Time.deltaTime);
	_saddleUI.StopHorse();
	HandleRunChanged();
    }

    /// <summary>
    /// Uses the horse the saddle is already attached to and accepts only horses that aren't very
    /// busy. It blocks the player, stops the player's interaction with the horse, and waits for the
    /// horse in CheckIfHorseIsBusy.
    /// </summary>
    private void UseSelf()
    {
	AnimalInfo info = Animal.AnimalInfo;

	if (info.Type != AnimalType.Horse)
	    return;

	if (info.Interaction.AnimalState == AnimalState.VeryBusy)
	    return;

	_signalBus.Fire(new BlockPlayerEvent(true, this, true));
	_signalBus.Fire(new StopAnimalInteractionEvent { AnimalInfo = info });
	_signalBus.Fire(new ToggleFocusEvent { Enable = false });
	StartCoroutine(CheckIfHorseIsBusy(info));
    }

    /// <summary>
    /// Same flow as UseSelf, but for a focused horse that may not carry the saddle yet.
    /// </summary>
    private void UseAnimal()
    {
	if (_player.FocusedObject() == false)
	    return;

	if (_player.FocusedInteractable() as AnimalInteraction == false)
	    return;

	AnimalInfo info = _player.FocusedInteractable().gameObject.GetComponent<AnimalInfo>();

	if (info.Type != AnimalType.Horse)
	    return;

	if (info.Interaction.AnimalState == AnimalState.VeryBusy)
	    return;

	_signalBus.Fire(new BlockPlayerEvent(true, this, true));
	_signalBus.Fire(new StopAnimalInteractionEvent { AnimalInfo = info });
	_signalBus.Fire(new ToggleFocusEvent { Enable = false });
	StartCoroutine(CheckIfHorseIsBusy(info));
    }

    public override void OnDrop()
    {
	base.OnDrop();
	PlaceCollider.enabled = true;
    }

    private void Accelerate()
    {
	_currentRunIndex = Mathf.Clamp(_currentRunIndex + 1, 0, _runs.Count - 1);
	HandleRunChanged();
    }

    private void DecreaseSpeed()
    {
	_currentRunIndex = Mathf.Clamp(_currentRunIndex - 1, 0, _runs.Count - 1);
	HandleRunChanged();
    }

    private void HandleRunChanged()
    {
	if (_forceStopping)
	    return;

	_saddleUI.SetStatus(_runs[_currentRunIndex].UiStatus);
    }

    /// <summary>
    /// Outside values are the default. Inside values apply only when a location is known and it
    /// isn't a horse run.
    /// </summary>
    private void AdjustRayAngles()
    {
	_maxRayAngle = _maxRayAngleOutside;
	_currentLengthMod = _outsideRayLengthMod;

	if (_itemInfo.LocationChecker.Location == null)
	    return;

	if (_itemInfo.LocationChecker.CurrentLocation == LocationType.HorseRun)
	    return;

	_maxRayAngle = _maxRayAngleInside;
	_currentLengthMod = _insideRayLengthMod;
    }

    /// <summary>
    /// A horse without the saddle gets it put on. A horse that already has it receives this saddle
    /// as its next action, which starts riding through OnStartAction.
    /// </summary>
    private void HandleHorseInteraction(AnimalInfo info)
    {
	if (!_isOnHorse)
	{
	    PutOnHorse(info);
	    return;
	}

	_signalBus.Fire(new BlockPlayerEvent(true, this, true));
	info.AnimalAI.StopInteraction();
	info.AnimalAI.AddAction(this);

	Animal.EnableAI(false);
    }

    /// <summary>
    /// Picks the saddle mesh for the horse's body type. It registers the saddle as equipment and
    /// then tweens it onto the stomach point with one hop of height 2 over 1 s.
    /// FinishPuttingOnHorse runs when the tween completes.
    /// </summary>
    private void PutOnHorse(AnimalInfo info)
    {
	Pickable = false;

	Vector3 stomach = info.Bones.GetCharacteristicBoneTransform(CharacteristicBoneName.Stomach).position + _puttingOnOffset;
	Mesh mesh = _saddleAppearance.GetAppearanceByType(info.HorseAppearance.GetCurrentIDs().BodyType).Mesh;

	_meshFilter.sharedMesh = mesh;
	_itemInfo.LocationChecker.enabled = false;

	info.AnimalEquipment.TryAddEquipmentPart(this);
	PlaceCollider.enabled = false;

	Sequence sequence = DOTween.Sequence();
	sequence.Append(transform.DOJump(stomach, 2f, 1, 1f));
	sequence.Join(transform.DORotate(info.transform.eulerAngles, 1f));
	sequence.OnComplete(() => FinishPuttingOnHorse(info));
	sequence.Play();
    }

    /// <summary>
    /// Parents the saddle to the horse and sets Animal. It applies the riding perk to stamina and
    /// gait speeds once; TakeFromHorse reverses them.
    /// </summary>
    private void FinishPuttingOnHorse(AnimalInfo info)
    {
	PlayInteractionSound(InteractableTypes.Animal);
	_signalBus.Fire(new ToggleFocusEvent { Enable = true });
	_signalBus.Fire(new BlockPlayerEvent(false, this, true));
	_signalBus.Fire(new ForceToDropObjectEvent { InstantDrop = true, NuteDropSound = true, CheckIfIsInsideCollider = false });
	_isMounted = false;
	Animal = info.AnimalAI;
	transform.parent = Animal.transform;
	Pickable = true;
	Clickable = true;
	Animal.EnableAI(true);
	_isOnHorse = true;

	AdjustSpeedsToPerks(info);
	AdjustStaminaToPerks(info);
    }

    /// <summary>
    /// Multiplies on attach and divides on removal with the same factor. For example, 100 × 1.2
    /// gives 120, and 120 / 1.2 gives back 100.
    /// </summary>
    private void AdjustStaminaToPerks(AnimalInfo info, bool add = true)
    {
	if (!info.Parameters.GetAllPerks().Contains(_likesRiding))
	    return;

	float modifier = info.Parameters.GetAllPerks().Find(x => x == _likesRiding).CharacteristicsToModify.Find(x => x.StateType == AnimalCharacteristic.StaminaModifier).ModifierValue;

	_maxStamina = add ? _maxStamina * modifier : _maxStamina / modifier;

    }

    /// <summary>
    /// Changes the shared HorseRun entries in place, so each attach must be paired with one removal
    /// to restore the original speeds.
    /// </summary>
    private void AdjustSpeedsToPerks(AnimalInfo info, bool add = true)
    {
        AnimalPerk tempPerk = info.Parameters.GetAllPerks().Find(x => x == _likesRiding);

		if (tempPerk == null)
			return;

		CharacteristicsToModify toModify = tempPerk.CharacteristicsToModify.Find(x => x.StateType == AnimalCharacteristic.OverallSpeed);

		if (toModify == null)
	    return;

	float modifier = toModify.ModifierValue;

	foreach (HorseRun run in _runs)
		run.MaxSpeed = add ? run.MaxSpeed * modifier : run.MaxSpeed / modifier;
    }

    /// <summary>
    /// Instant version of PutOnHorse without the tween, used when loading.
    /// </summary>
    public void ForcePutOnHorse(AnimalInfo info)
    {
	Pickable = false;

	Vector3 stomach = info.Bones.GetCharacteristicBoneTransform(CharacteristicBoneName.Stomach).position + _puttingOnOffset;
	transform.position = stomach;
	Mesh mesh = _saddleAppearance.GetAppearanceByType(info.HorseAppearance.GetCurrentIDs().BodyType).Mesh;

	_meshFilter.sharedMesh = mesh;
	_itemInfo.LocationChecker.enabled = false;

	info.AnimalEquipment.TryAddEquipmentPart(this);

	FinishPuttingOnHorse(info);
    }

    /// <summary>
    /// Perks are reversed while Animal is still set. FinishWithAction runs after Animal is cleared,
    /// so it only resets speed state and destroys the helpers.
    /// </summary>
    private void TakeFromHorse()
    {
	transform.parent = null;
	_itemInfo.LocationChecker.enabled = true;
	_itemInfo.LocationChecker.Refresh();
	Animal.AnimalInfo.Interaction.AnimalState = AnimalState.Free;
	Clickable = false;
	AdjustStaminaToPerks(Animal.AnimalInfo, false);
	AdjustSpeedsToPerks(Animal.AnimalInfo, false);
	Animal.AnimalInfo.AnimalEquipment.TryRemoveEquipmentPart(this);
	Animal = null;

	FinishWithAction();
    }

    /// <summary>
    /// Gives up before the camera and helper setup when the horse has no bridle. In that case
    /// HandleSuccesfulMount never runs and rider input stays off.
    /// </summary>
    private void Mount(AnimalInfo info, bool forceMount = false)
    {
	Pickable = false;
	_isMounted = true;
	navmeshFilter = new NavMeshQueryFilter
	{
	    agentTypeID = info.AnimalBehaviourController.GetAgent().agentTypeID,
	    areaMask = 1 << NavMesh.GetAreaFromName("Walkable")
	};

	_rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
	_rigidbody.isKinematic = true;

	_saddleUI.SetStatus(SaddleUIStatus.Standing);
	info.AnimalBehaviourController.ToggleAgent(false);
	_signalBus.Fire(new HorseMountedEvent { Mounted = info });
	_signalBus.Fire(new LockEqScrolling { LockScrolling = true });
	_signalBus.Fire(new ToggleAnimalStatusesUIEvent { Active = false });
	_signalBus.Fire(new ToggleFocusEvent { Enable = false });
	_signalBus.Fire(new BlockPlayerEvent(false, this, true));
	_horseAnimationController = Animal.Behaviour.Animation as HorseAnimationController;

	if (info.AnimalEquipment.GetInteractableOfType(InteractableTypes.HorseBridle) == null)
	    return;

	_reins = info.AnimalEquipment.GetInteractableOfType(InteractableTypes.HorseBridle).gameObject.GetComponentInChildren<Reins>(true);
	_reins.gameObject.SetActive(true);
	_reins.InitClothColliders(Animal.AnimalInfo.HorseAppearance.Mane.GetComponent<Cloth>().capsuleColliders);

	Vector3 stomach = info.Bones.GetCharacteristicBoneTransform(CharacteristicBoneName.Stomach).position;

	// The riding camera starts at the main camera's pose and, unless forced, tweens to
	// `_cameraPoint` over 1 s before riding input starts.
	_camera.transform.localEulerAngles = Vector3.zero;
	_cameraParent.transform.position = Camera.main.transform.position;
	_cameraParent.transform.rotation = Camera.main.transform.rotation;
	_cameraParent.gameObject.SetActive(true);

	if (!forceMount)
	{
	    Sequence sequence = DOTween.Sequence();

	    sequence.Append(_cameraParent.transform.DOLocalJump(_cameraPoint.localPosition, .25f, 1, 1f));
	    sequence.Join(_cameraParent.transform.DOLocalRotate(_cameraPoint.localRotation.eulerAngles, 1f));
	    sequence.Play();

	    sequence.OnComplete(() => HandleSuccesfulMount(info));
	}
	else
	    HandleSuccesfulMount(info);

	_itemInfo.LocationChecker.enabled = false;
	_lastPosition = info.transform.position;
    }

    /// <summary>
    /// Creates the center point at the horse and the move and rotation points 6.25 units ahead as
    /// its children. Enabling input last ensures that HandleInput never sees missing helpers.
    /// </summary>
    private void HandleSuccesfulMount(AnimalInfo info)
    {
	_horseAnimationController.ChooseRandomIdle = false;

	_horseCenterPoint = new GameObject("Horse center");
	_horseCenterPoint.transform.position = info.transform.position;
	_movePoint = new GameObject("Horse move point").transform;
	_movePoint.position = _horseCenterPoint.transform.forward * 6.25f + _horseCenterPoint.transform.position;
	_movePoint.SetParent(_horseCenterPoint.transform);
	TargetToLookAt = _movePoint;
	_saddleUI.gameObject.SetActive(true);

	_horseRotationPoint = new GameObject("Horse rotation point").transform;
	_horseRotationPoint.position = _horseCenterPoint.transform.forward * 6.25f + _horseCenterPoint.transform.position;
	_horseRotationPoint.SetParent(_horseCenterPoint.transform);

	_horseCenterPoint.transform.rotation = Animal.transform.rotation;

	_queryInput = true;
    }

    /// <summary>
    /// Maps the horse's pitch, wrapped into -180..180 and clamped to ±90, onto 0..1 over
    /// ±`_maxRotationAngle`. Lerp clamps values beyond that range. For example, a pitch of 15 with
    /// a range of 30 gives a factor of 0.75.
    /// </summary>
    private void AdjustModifiers()
    {
	Vector3 rotation = _animalModelTransform.localEulerAngles;
	rotation.x = Mathf.Repeat(rotation.x + 180, 360) - 180;
	rotation.x = Mathf.Clamp(rotation.x, -90, 90);

	float quotient = (rotation.x + _maxRotationAngle) / (_maxRotationAngle * 2);

	_accelerationModifier = Mathf.Lerp(_accelerationModifierBounds.x, _accelerationModifierBounds.y, quotient);
	_maxSpeedModifier = Mathf.Lerp(_speedModifierBounds.x, _speedModifierBounds.y, quotient);
    }

    /// <summary>
    /// Turns the center point, and with it the move point, by delta × `_rotationSpeed` × the
    /// multiplier degrees per second.
    /// </summary>
    private void RotatePointAroundHorse(float delta)
    {
	if (_horseCenterPoint == null)
		return;

	float multip = (_currentRunIndex == 0 && _currentSpeed <= 0.1f) ? stationaryRotationMultiplier : _runs[_currentRunIndex].RotationMultiplier;


	_horseCenterPoint.transform.Rotate(Vector3.up, delta * _rotationSpeed * Time.deltaTime * multip);
    }

    /// <summary>
    /// Places the player on the NavMesh within 1 unit of a spot 0.65 units to the horse's right,
    /// then its left. Failing both, the player goes behind the horse at SafeDistance + 0.35. In
    /// every case the height is set to the horse's height + 0.898.
    /// </summary>
    private void Dismount(AnimalInfo info)
    {
	if (!_isMounted)
	    return;

	Vector3 playerPos = _player.transform.position;

	if (NavMesh.SamplePosition(info.transform.position + info.transform.right * 0.65f, out NavMeshHit hit, 1f, navmeshFilter))
	    playerPos = hit.position;
	else if (NavMesh.SamplePosition(info.transform.position - info.transform.right * 0.65f, out NavMeshHit hit1, 1f, navmeshFilter))
	    playerPos = hit1.position;
	else
	    playerPos = info.transform.position - info.transform.forward * (info.AnimalBehaviourController.SafeDistance + 0.35f);

	info.Interaction.TryToBindToCage();
	info.Interaction.TryToBindToWashingModule();

	playerPos.y = info.transform.position.y + 0.898f;

	_player.transform.position = playerPos;
	_player.transform.rotation = info.transform.rotation;

	_cameraParent.gameObject.SetActive(false);
	_saddleUI.gameObject.SetActive(false);
	_reins.gameObject.SetActive(false);
	_horseAnimationController.ChooseRandomIdle = true;
	_isMounted = false;

	_signalBus.Fire(new HorseMountedEvent { Mounted = null });
	_signalBus.Fire(new BlockPlayerEvent(false, this, true));
	_signalBus.Fire(new ToggleFocusEvent { Enable = true });
	_signalBus.Fire(new LockEqScrolling { LockScrolling = false });
	_signalBus.Fire(new ToggleAnimalStatusesUIEvent { Active = true });
	_signalBus.Fire(new PassAnimalToStatusesControllerEvent { AnimalInfo = Animal.AnimalInfo, ShowAdditionalTooltip = false });
	TargetToLookAt = null;
	Pickable = true;
	_queryInput = false;
    }

    /// <summary>
    /// Each pass either waits for the horse to have no action and stand up, or stops the horse's
    /// current action and AI. Meanwhile the player turns toward the horse's eye. If the horse never
    /// becomes free in time, the AI and player are released.
    /// </summary>
    private IEnumerator CheckIfHorseIsBusy(AnimalInfo animal)
    {
	_signalBus.Fire(new BlockPlayerEvent(true, this, true));
	_signalBus.Fire(new ToggleFocusEvent { Enable = false });
	float timer = 0f;

	while (timer <= _maxWaitTime)
	{
	    if (animal.AnimalAI.CurrentAction == null)
	    {
		if (!((HorseAnimationController)animal.AnimalBehaviourController.Animation).IsLying())
		{
		    HandleHorseInteraction(animal);
		    yield break;
		}

		yield return null;
	    }
	    else
	    {
		animal.AnimalAI.StopCurrentAction();
		animal.AnimalAI.EnableAI(false);

		yield return null;
	    }

	    _playerInfo.PlayerMovement.RotateTowards(animal.Bones.GetCharacteristicBoneTransform(CharacteristicBoneName.EyeL).transform.position, 5);

	    timer += Time.deltaTime;

	    yield return null;
	}

	animal.AnimalAI.EnableAI(true);

	_signalBus.Fire(new BlockPlayerEvent(false, this, true));
	_signalBus.Fire(new ToggleFocusEvent { Enable = true });
    }

    /// <summary>
    /// Int_1 holds the mount flag. String_1 holds the horse key and is set only while the saddle is
    /// on a horse.
    /// </summary>
    public SaveLoadInfo PassSaveInfo()
    {
	SaveLoadInfo info = new SaveLoadInfo();

	info.Int_1 = _isMounted ? 1 : 0;

	if (Animal == null)
	    return info;

	info.String_1 = Animal.AnimalInfo.Key;

	return info;
    }

    /// <summary>
    /// Puts the saddle back on the saved horse first. The mount flag only marks riding to resume
    /// when LoadingCompletedEvent reaches TryMountOnLoad.
    /// </summary>
    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
	string index = saveLoadInfo.String_1;
	LoadSaddle(index);

	if (saveLoadInfo.Int_1 != 1)
	    return;

	_isMounted = true;
    }

    public void SetAsMounted()
    {
	_isMounted = true;
    }

    /// <summary>
    /// Relies on Animal having been set by LoadSaddle. Queuing the action makes the horse call
    /// OnStartAction, which mounts.
    /// </summary>
    public void TryMountOnLoad()
    {
	if (!_isMounted)
	    return;

	Animal.StopInteraction();
	Animal.AddAction(this);
    }

    /// <summary>
    /// An empty key means the saddle wasn't on a horse, and an unknown key leaves it unattached.
    /// </summary>
    private void LoadSaddle(string key)
    {
	if (key == string.Empty)
	    return;

	print("Loaded animal's key: " + key);

	AnimalInfo animalInfo = _animalsDataBase.GetAnimalByKey(key);

	if (animalInfo == null)
	    return;

	Animal = animalInfo.AnimalAI;

	ForcePutOnHorse(animalInfo);
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
	return true;
    }
}
