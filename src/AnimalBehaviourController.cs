/*
 * Drives one animal's on-screen behaviour: NavMesh movement toward targets or points, turning,
 * random falls, mouth, eating and sleep sounds, and spawning of poop, urine, puke and hairballs.
 * Callers poll the bool-returning methods (GoToTarget, GoToPoint, RotateToTarget,
 * TakeTargetToMouth, DoPoop, Sit and the like) until they return true, so progress is kept between
 * calls in fields such as _takingTimer, _rotationTimer, _poopDone and _animationFinished. Timed
 * steps are chained with MonoBehaviour.Invoke by method name, each step scheduling the next. Start
 * must run before movement, because it captures the agent's base acceleration and angular speed
 * and rescales walking and running speeds to the animal's traits.
 */
using System.Collections;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

public class AnimalBehaviourController : MonoBehaviour
{
    /// <summary>
    /// When true, HandleAgentAcceleration returns at once and leaves the agent's acceleration to
    /// other code.
    /// </summary>
    public bool ManualAccelerationHandling;
    public System.Action OnFinishedNavMeshLink;

    /// <summary>
    /// This class only ever sets this to true, in HitSpringToy; nothing here clears it.
    /// </summary>
    [HideInInspector]
    public bool SpringToyHit;

    [SerializeField] protected float _walkingSpeed = 1f;
    [SerializeField] protected float _runningSpeed = 5f;
    /// <summary>
    /// Default amount added to _rotationTimer per second by RotateToTarget and RotateToPoint when
    /// they are given a speed of 0.
    /// </summary>
    [SerializeField] protected float _rotateSpeed = 0.5f;
    /// <summary>
    /// Overwritten in Start with the agent's angularSpeed, so the serialized value only matters
    /// until then. GoTo methods use it as the walking angular speed and multiply it when running.
    /// </summary>
    [SerializeField] protected float _agentRotationSpeed = 200f;
    /// <summary>
    /// The running acceleration target is the base acceleration times this, e.g. a base of 2 gives
    /// a target of 20.
    /// </summary>
    [SerializeField] protected float _agentAccelerationWhileRunningMultipler = 10f;
    [SerializeField] protected float _agentAngularAccelerationWhileRunningMultipler = 3f;
    /// <summary>
    /// Min (x) and max (y) seconds before Fall may roll again after a fall was triggered; (20, 30)
    /// gives a cooldown between 20 and 30 seconds.
    /// </summary>
    [SerializeField] protected Vector2 _puppyFallingDelayAfterFall = new Vector2(20, 30);
    /// <summary>
    /// Cooldown range used when Fall rolled but the animal did not fall.
    /// </summary>
    [SerializeField] protected Vector2 _puppyFallingDelayIfCouldntFell = new Vector2(4, 8);
    /// <summary>
    /// Per-second factor for the Lerp in HandleAgentAcceleration.
    /// </summary>
    [SerializeField] protected float _accelerationChangeSpeed = 0.4f;
    [SerializeField] float _navmeshLinkTraversingModifier = 0.05f;
    /// <summary>
    /// Scales the horizontal body-to-mouth distance measured in CalculateSafeDistance.
    /// </summary>
    [SerializeField] float _safeDistanceMultiplier = 1.4f;

    [Inject] protected readonly AnimalInfo _animalInfo;
    [Inject] protected readonly SignalBus _signalBus;
    [Inject] protected readonly DiContainer _diContainer;
    [Inject] protected readonly AnimalSetting _animalSetting;

    [SerializeField] protected NavMeshAgent _agent;
    [SerializeField] protected AnimalAnimationController _animation;
    [SerializeField] protected AnimalSound _sound;
    [SerializeField] protected Transform _poopSpawnPoint;
    /// <summary>
    /// Recomputed in Start by CalculateSafeDistance, so the serialized value is replaced.
    /// </summary>
    [SerializeField] float _safeDistance;

    /// <summary>
    /// Root object of the poop pile being built; PoopNext and PoopLast parent their pieces under
    /// it, and PoopLast sets it back to null.
    /// </summary>
    protected GameObject _tempPoop;

    /// <summary>
    /// Start point of the lerp in TakeTargetToMouth, captured once per pickup while
    /// _doneSaveTargetOldPos is false.
    /// </summary>
    Vector3 _targetOldPos;
    float _walkingTimer;
    float _rotationTimer;
    bool _doneSaveTargetOldPos;
    /// <summary>
    /// Lerp fraction for TakeTargetToMouth; the pickup finishes on the call that finds it at 1 or
    /// above.
    /// </summary>
    float _takingTimer;
    /// <summary>
    /// Gates the self-rescheduling MakeMouthSound loop; set only through ToggleRandomMouthSound.
    /// </summary>
    bool _randomMouthSound;
    /// <summary>
    /// Set by PoopLast and consumed by the next DoPoop call, which reports completion and clears
    /// it.
    /// </summary>
    protected bool _poopDone;
    Vector3 _destinationPointTemp = Vector3.zero;
    /// <summary>
    /// Set by SetAnimationFinished and consumed by whichever of Sit, PlayToy or Sleep runs next,
    /// since all three share it.
    /// </summary>
    bool _animationFinished;
    string _finishedAnimationText = "none";
    /// <summary>
    /// Label that Sit, PlayToy and Sleep require in _finishedAnimationText before reporting that
    /// the animal got back up.
    /// </summary>
    string _finishedSecondAnimation = "Second";

    /// <summary>
    /// Base acceleration captured from the agent in Start; the 2 here is replaced then.
    /// </summary>
    float _agentAcceleration = 2f;
    float _currentAgentAcceleration;

    /// <summary>
    /// Cleared each time Fall rolls and restored by EnableFall after a random cooldown.
    /// </summary>
    bool _canFall = true;

    public AnimalInfo Animal => _animalInfo;
    public AnimalAnimationController Animation => _animation;
    public float SafeDistance => _safeDistance;
    public float WalkingSpeed => _walkingSpeed;
    public float RunningSpeed => _runningSpeed;

    protected virtual void Start()
    {
        // Integer Random.Range excludes its max, so the first walking mouth sound check comes
        // after 4 to 9 whole seconds.
        Invoke(nameof(PlayRandomMouthSoundWhileWalking), Random.Range(4, 10));

        // Base values are read before any GoTo or HandleAgentAcceleration call writes these agent
        // properties.
        _agentAcceleration = _agent.acceleration;
        _agentRotationSpeed = _agent.angularSpeed;
        _currentAgentAcceleration = _agentAcceleration;

        if (_sound == null)
        {
            _sound = GetComponent<AnimalSound>();
        }
        // Uses the mouth bone's pose at the time Start runs.
        CalculateSafeDistance();
        // CalculateSpeed receives both speeds by ref, so the serialized speeds are replaced by
        // trait-adjusted values.
        AdjustToTraits();
    }

    protected void Update()
    {
        // Catches a queued MakeMouthSound after the loop has been switched off.
        CheckRandomMouthSound();
    }

    /// <summary>
    /// Self-rescheduling loop: plays a mouth sound only while the agent has any velocity, then
    /// checks again in 5 to 19 seconds. A null agent returns before rescheduling, which ends the
    /// loop for good.
    /// </summary>
    void PlayRandomMouthSoundWhileWalking()
    {
        if (_agent == null)
        {
            return;
        }

        if (_agent.velocity.magnitude > 0)
        {
            _animation.MouthSound();
        }
        Invoke(nameof(PlayRandomMouthSoundWhileWalking), Random.Range(5, 20));
    }

    public void PlayAngrySound()
    {
        _sound.PlayAngrySound();
    }

    public void PlayCry()
    {
        _sound.PlayCry();
    }

    public void PlayPurr()
    {
        _sound.PlayPurr();
    }

    public void StopMouthAudio()
    {
        _sound.StopMouthAudio();
    }

    protected void CheckRandomMouthSound()
    {
        if (!_randomMouthSound)
        {
            if (IsInvoking(nameof(MakeMouthSound)))
            {
                CancelInvoke(nameof(MakeMouthSound));
            }
        }
    }

    /// <summary>
    /// Drops a hairball below the mouth at ground height y = 0. It goes through the DiContainer so
    /// the new object receives injections, then is detached from any parent.
    /// </summary>
    public void CreateHairball()
    {
        if (_animalSetting.Hairball == null)
        {
            Debug.LogError("Missing hariball object");
            return;
        }

        Vector3 pos = _animalInfo.Mouth.position;
        pos.y = 0;

        var obj = _diContainer.InstantiatePrefab(_animalSetting.Hairball, pos, default(Quaternion), null);
        obj.transform.parent = null;
    }

    /// <summary>
    /// Sound plays before the flag check, so a call already due still plays once; while the flag
    /// stays on it reschedules itself every 3 to 9 seconds.
    /// </summary>
    protected void MakeMouthSound()
    {
        _sound.RandomMouthSound();

        if (_randomMouthSound == false)
        {
            return;
        }

        Invoke(nameof(MakeMouthSound), Random.Range(3, 10));
    }

    public void MakeSingleMouthSound()
    {
        _sound.RandomMouthSound();
    }

    public NavMeshAgent GetAgent()
    {
        return _agent;
    }

    /// <summary>
    /// Once no path is pending and the agent is within stopping distance it gets double the base
    /// acceleration, otherwise the base value.
    /// </summary>
    protected void ChangeAgentAcceleration()
    {
        if (!_agent.pathPending && _agent.remainingDistance <= _agent.stoppingDistance)
        {
            _agent.acceleration = _agentAcceleration * 2;
        }
        else
        {
            _agent.acceleration = _agentAcceleration;
        }
    }

    /// <summary>
    /// Turning on starts the loop after 0 to 3 seconds unless a call is already queued, so repeated
    /// calls never stack loops. Turning off only clears the flag; Update cancels the queued call.
    /// </summary>
    public void ToggleRandomMouthSound(bool toggle)
    {
        _randomMouthSound = toggle;

        if (toggle == false)
        {
            return;
        }

        if (IsInvoking(nameof(MakeMouthSound)))
        {
            return;
        }

        Invoke(nameof(MakeMouthSound), Random.Range(0, 4));
    }

    /// <summary>
    /// Only PathInvalid counts as unreachable; a partial path still returns true.
    /// </summary>
    public bool CheckIfCanReach(Vector3 target)
    {
        NavMeshPath dogPath = new NavMeshPath();
        _agent.CalculatePath(target, dogPath);
        if (dogPath.status == NavMeshPathStatus.PathInvalid)
        {
            return false;
        }
        return true;
    }

    public void SetMood(float value)
    {
        _animation.SetMood(value);
    }

    // ANIMATIONS

    public bool StayIdle()
    {
        // Always returns true so it fits the polling pattern as a one-step action. It stops the
        // agent by making its current position the destination, and stands it up.
        if (_agent == null)
        {
            return true;
        }

        if (!_agent.enabled)
        {
            return true;
        }

        if (_agent.isOnNavMesh)
        {
            _agent.SetDestination(transform.position);
        }

        Sit(false);

        // With no sound component it returns before clearing _destinationPointTemp.
        if (_sound == null)
        {
            return true;
        }
        _sound.Running = false;

        _destinationPointTemp = default;

        return true;
    }

    public bool ToggleAgent(bool toggle)
    {
        if (_agent == null)
        {
            return true;
        }

        // The agent is enabled first because StayIdle does nothing with a disabled agent; then the
        // agent is snapped to the nearest NavMesh point within 100 units of the parent's position.
        if (toggle)
        {
            _agent.enabled = toggle;
            StayIdle();

            if (NavMesh.SamplePosition(transform.parent.transform.position, out NavMeshHit hit, 100, NavMesh.AllAreas))
            {
                _agent.transform.position = hit.position;
            }
            return true;
        }
        // StayIdle runs while the agent is still enabled, so the destination is reset before it is
        // switched off.
        StayIdle();
        _agent.enabled = toggle;
        return true;
    }

    /// <summary>
    /// Polled: the first call starts the animation and schedules PoopFirst at 0.5 s (then PoopNext
    /// at 1.5 s and PoopLast at 2.5 s) and returns false. Calls while any step is queued return
    /// false. After PoopLast sets _poopDone, the next call clears it and returns true.
    /// </summary>
    public virtual bool DoPoop()
    {
        if (_poopDone)
        {
            _poopDone = false;
            return true;
        }

        if (IsInvoking(nameof(PoopFirst)) || IsInvoking(nameof(PoopNext)) || IsInvoking(nameof(PoopLast)))
        {
            return false;
        }

        Invoke(nameof(PoopFirst), 0.5f);
        _animation.Poop();
        return false;
    }

    /// <summary>
    /// A missing prefab returns before PoopNext is scheduled, so _poopDone is never set and DoPoop
    /// keeps returning false.
    /// </summary>
    void PoopFirst()
    {
        if (_animalSetting.Poop == null)
        {
            Debug.LogError("Missing poop object");
            return;
        }

        Vector3 angels = _poopSpawnPoint.eulerAngles;
        // Integer Random.Range, so each axis is offset by -50 to 49 degrees.
        angels.x += Random.Range(-50, 50);
        angels.y += Random.Range(-50, 50);
        angels.z += Random.Range(-50, 50);

        _tempPoop = Instantiate(_animalSetting.Poop, _poopSpawnPoint.position, Quaternion.Euler(angels), null);
        // Gives the spawned pile's Poop component the owning animal's info.
        _tempPoop.GetComponent<Poop>().SetAnimalInfo(_animalInfo);

        if (Animal.Type == AnimalType.Kitten || Animal.Type == AnimalType.Puppy)
        {
            // Kittens and puppies get half-size piles.
            _tempPoop.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }

        Invoke(nameof(PoopNext), 1);
    }

    void PoopNext()
    {
        if (_animalSetting.SinglePoop == null)
        {
            Debug.LogError("Missing singlepoop object");
            return;
        }

        Vector3 angels = _poopSpawnPoint.eulerAngles;
        angels.x += Random.Range(-50, 50);
        angels.y += Random.Range(-50, 50);
        angels.z += Random.Range(-50, 50);

        // Parented to the pile root, so this 0.5 local scale multiplies with the root's 0.5 for
        // young animals.
        GameObject single = Instantiate(_animalSetting.SinglePoop, _poopSpawnPoint.position, Quaternion.Euler(angels), _tempPoop.transform);
        if (Animal.Type == AnimalType.Kitten || Animal.Type == AnimalType.Puppy)
        {
            single.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
        Invoke(nameof(PoopLast), 1);
    }

    void PoopLast()
    {
        if (_animalSetting.SinglePoop == null)
        {
            Debug.LogError("Missing singlepoop object");
            return;
        }

        Vector3 angels = _poopSpawnPoint.eulerAngles;
        angels.x += Random.Range(-50, 50);
        angels.y += Random.Range(-50, 50);
        angels.z += Random.Range(-50, 50);
        
        GameObject last = Instantiate(_animalSetting.SinglePoop, _poopSpawnPoint.position, Quaternion.Euler(angels), _tempPoop.transform);
        if (Animal.Type == AnimalType.Kitten || Animal.Type == AnimalType.Puppy)
        {
            last.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }

        // StartCoroutine needs an active, enabled behaviour; otherwise the pieces keep their
        // layer.
        if (isActiveAndEnabled)
        {
            StartCoroutine(SetLayerForPoop(_tempPoop, 1f));
        }

        // Clearing the root and setting the flag lets the next DoPoop call report completion.
        _tempPoop = null;
        _poopDone = true;
    }

    public void OpenJaw()
    {
        // The jaw is driven through a signal rather than a direct reference.
        _signalBus.Fire(new ToggleJawOpenEvent { Opened = true });
    }

    public void CloseJaw()
    {
        _signalBus.Fire(new ToggleJawOpenEvent { Opened = false });
    }

    /// <summary>
    /// The urine sound started here is switched off by CreateUrine.
    /// </summary>
    public void StartPeeing()
    {
        _animation.Pee();
        _sound.ToggleUrineSound(true);
    }

    public void StartPuking()
    {

    }

    public void HitSpringToy()
    {
        SpringToyHit = true;
    }

    /// <summary>
    /// Works as a keep-alive: each call pushes StopMouthSoundRandomly 1 s ahead, and schedules one
    /// MouthSoundRandomly after a float delay in [5, 14] only if none is queued. If calls stop for
    /// over a second, the queued sound is cancelled. MouthSoundRandomly does not reschedule, so
    /// each schedule gives at most one sound.
    /// </summary>
    public void MakeMouthSoundRandomly(float minRandomTime = 5f, float maxRandomTime = 14f)
    {
        CancelInvoke(nameof(StopMouthSoundRandomly));
        Invoke(nameof(StopMouthSoundRandomly), 1f);

        if (!IsInvoking(nameof(MouthSoundRandomly)))
        {
            Invoke(nameof(MouthSoundRandomly), Random.Range(minRandomTime, maxRandomTime));
        }
    }

    protected void StopMouthSoundRandomly()
    {
        CancelInvoke(nameof(MouthSoundRandomly));
    }

    protected void MouthSoundRandomly()
    {
        _animation.MouthSound();
    }

    public void MounthSound()
    {
        _sound.RandomMouthSound();
    }

    public void StartDiarrhea()
    {
        _animation.Poop();
    }

    /// <summary>
    /// Spawns one unit in front of the animal at y = 0.01.
    /// </summary>
    public void CreatePuke()
    {
        if (_animalSetting.Puke == null)
        {
            Debug.LogError("Missing puke object");
            return;
        }

        Vector3 pos = transform.position + transform.forward;
        pos.y = 0.01f;

        Instantiate(_animalSetting.Puke, pos, default(Quaternion), null);
    }

    /// <summary>
    /// Spawns one unit behind the animal at y = 0.01.
    /// </summary>
    public void CreateWaterScat()
    {
        if (_animalSetting.Diarrhea == null)
        {
            Debug.LogError("Missing diarrhea effect object");
            return;
        }

        Vector3 pos = transform.position - transform.forward;
        pos.y = 0.01f;

        Instantiate(_animalSetting.Diarrhea, pos, default(Quaternion), null);
    }

    public void StartSyringeAnimation()
    {
        _animation.Syringe();
    }

    public void StartPattingAnimation()
    {
        _animation.Patting(true);
    }

    public void StopPattingAnimation()
    {
        _animation.Patting(false);
    }

    public void SetPattingBlend(float value, float direction)
    {
        _animation.SetPattingBlendFloat(value, direction);
    }

    public void StartBloodSamplingAnimation()
    {
        _animation.BloodSampling();
    }

    public void StartEyeDropAnimation()
    {
        _animation.EyeDrop();
    }

    public void EnterCarAnimation()
    {
        _animation.EnterCar();
    }

    public void EatFromHand()
    {
        _animation.EatFromHand();
    }

    public void DrinkFromSpoon()
    {
        // Invoke by name on the sound component, so eating-from-spoon is enabled on it at 0.4 s
        // and disabled at 3 s.
        _sound.Invoke(nameof(AnimalSound.EnableEatingFromSpoon), 0.4f);
        _sound.Invoke(nameof(AnimalSound.DisableEatingFromSpoon), 3f);
        _animation.DrinkFromSpoon();
    }

    public void PlayCleanEarsAnimation()
    {
        _animation.PlayCleanEarsAnimation();
    }

    public void SetPlayWithAnimalAnimation(int animation)
    {
        _animation.SetPlayWithAnimalAnimation(animation);
    }

    /// <summary>
    /// An explicit prefab overrides the setting's Pee prefab. If both are missing it returns before
    /// stopping the urine sound. Young animals get a half-size puddle.
    /// </summary>
    public void CreateUrine(GameObject urine = null)
    {
        if (urine == null)
        {
            if (_animalSetting.Pee == null)
            {
                Debug.LogError("Missing pee object");
                return;
            }

            urine = _animalSetting.Pee;
        }

        Vector3 pos = transform.position;
        pos.y = 0.01f;

        var result = Instantiate(urine, pos, default(Quaternion), null);

        _sound.ToggleUrineSound(false);

        if (Animal.Type == AnimalType.Kitten || Animal.Type == AnimalType.Puppy)
        {
            result.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
    }

    /// <summary>
    /// Waits, then moves each direct child of the pile to the "InteractableNoCollision" layer. The
    /// root's own layer is left unchanged, and a pile destroyed during the wait is skipped by
    /// Unity's null check.
    /// </summary>
    protected IEnumerator SetLayerForPoop(GameObject obj, float delayTime = 1f)
    {
        yield return new WaitForSeconds(delayTime);

        if (obj == null)
        {
            yield break;
        }

        foreach (Transform child in obj.transform)
        {
            child.gameObject.layer = LayerMask.NameToLayer("InteractableNoCollision");
        }
    }

    void AdjustToTraits()
    {
        // Writes trait-adjusted speeds straight into the serialized fields.
        _animalInfo.Parameters.CalculateSpeed(ref _walkingSpeed, ref _runningSpeed);
    }

    /// <summary>
    /// Polled: waits until the agent is nearly still, saves the target's start position once, makes
    /// its rigidbody kinematic, and advances _takingTimer by deltaTime * speed while lerping toward
    /// the mouth. With speed 2 at 60 fps that is about 0.033 per call, about 30 calls. The
    /// completion check comes first, so the call after reaching 1 parents the target to the mouth,
    /// zeroes its local position, resets the timer and flag, and returns true.
    /// </summary>
    public bool TakeTargetToMouth(float speed, Transform target)
    {
        if (_takingTimer >= 1)
        {
            target.transform.parent = _animalInfo.Mouth;
            target.transform.localPosition = Vector3.zero;
            _takingTimer = 0;

            _doneSaveTargetOldPos = false;

            if (target.GetComponent<BallToy>())
            {
                target.GetComponent<BallToy>().PickedUpByDog();
            }

            return true;
        }

        if (_agent.velocity.magnitude > 0.01f)
        {
            return false;
        }

        if (!_doneSaveTargetOldPos)
        {
            _targetOldPos = target.position;
            _doneSaveTargetOldPos = true;
        }

        Rigidbody rb = target.GetComponent<Rigidbody>();
        if (rb)
        {
            rb.isKinematic = true;
        }

        _takingTimer += Time.deltaTime * speed;
        target.position = Vector3.Lerp(_targetOldPos, _animalInfo.Mouth.position, _takingTimer);
        return false;
    }

    /// <summary>
    /// Waits for the agent to stop, then unparents the target. Without a rigidbody it returns true
    /// at once; otherwise physics is turned back on, and a BallToy held by a dog or puppy is
    /// dropped along the animal's forward direction.
    /// </summary>
    public bool ReleaseTargetFromMouth(Transform target)
    {
        if (_agent.velocity.magnitude > 0.01f)
        {
            return false;
        }

        target.transform.parent = null;
        Rigidbody rb = target.GetComponent<Rigidbody>();
        if (!rb)
        {
            return true;
        }

        rb.isKinematic = false;

        if (target.GetComponent<BallToy>() && (Animal.Type == AnimalType.Dog || Animal.Type == AnimalType.Puppy))
        {
            target.GetComponent<BallToy>().DropBall(Animal.transform.forward);
        }
        return true;
    }

    /// <summary>
    /// Skips pathfinding and moves the agent's transform at its current height. Vector3.Slerp
    /// treats the positions as vectors from the world origin, interpolating direction and length.
    /// With speed 5 at 60 fps each call covers about 8% of the remaining gap, so motion slows as it
    /// nears the target.
    /// </summary>
    public void ForceMoveToPoint(Vector3 target, float speed = 5f)
    {
        target.y = _agent.transform.position.y;

        _agent.transform.position = Vector3.Slerp(_agent.transform.position, target, Time.deltaTime * speed);
    }

    public bool ForceMoveToPointWithCkeck(Vector3 target, float speed)
    {
        target.y = _agent.transform.position.y;

        _agent.transform.position = Vector3.Slerp(_agent.transform.position, target, Time.deltaTime * speed);
        // A squared distance under 0.01 means within 0.1 units.
        if ((_agent.transform.position - target).sqrMagnitude < 0.01f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Polled each frame; true once within minDist. It returns false while moving, with a disabled
    /// agent, during a fall, or on an invalid path, which also fires StopAnimalInteractionEvent. A
    /// customSpeed of -1 means use the walking or running speed.
    /// </summary>
    public bool GoToTarget(float minDist, bool running, Transform target, bool forceStopOnFinish = true, bool forceAnimation = true, float customSpeed = -1f)
    {
        if (!_agent.enabled)
        {
            return false;
        }

        _agent.isStopped = false;

        _agent.stoppingDistance = minDist;

        NavMeshPath path = new NavMeshPath();
        _agent.CalculatePath(target.position, path);
        if (path.status == NavMeshPathStatus.PathInvalid)
        {
            _signalBus.Fire(new StopAnimalInteractionEvent { AnimalInfo = _animalInfo });
            return false;
        }

        if (!_agent.enabled)
        {
            return false;
        }

        bool forceDestUpdate = false;
        if (target.position != _destinationPointTemp)
        {
            forceDestUpdate = true;
            _destinationPointTemp = target.position;
        }

        // While a fall animation plays Fall returns true, so the agent is halted for its length.
        if (Fall(running))
        {
            _agent.isStopped = true;
            return false;
        }

        _agent.isStopped = false;

        // The destination is re-sampled on every call, so a moving target is followed. It snaps to
        // the nearest NavMesh point within 100 units.
        forceDestUpdate = true;
        if (forceDestUpdate)
        {
            forceDestUpdate = false;
            if (NavMesh.SamplePosition(target.position, out NavMeshHit hit, 100f, NavMesh.AllAreas))
            {
                _agent.isStopped = false;
                _agent.SetDestination(hit.position);
            }
        }

        HandleAgentAcceleration(running);

        // NeverRuns forces walking speed even when running is asked for. Running multiplies
        // angular speed, e.g. 200 * 3 = 600 degrees per second.
        if (running && !_animalInfo.Parameters.NeverRuns)
        {
            _sound.Running = true;
            _agent.speed = customSpeed != -1 ? customSpeed : _runningSpeed;
            _agent.angularSpeed = _agentRotationSpeed * _agentAngularAccelerationWhileRunningMultipler;
        }
        else
        {
            _agent.speed = customSpeed != -1 ? customSpeed : _walkingSpeed;
            _agent.angularSpeed = _agentRotationSpeed;
        }

        // remainingDistance is only used once no path is pending.
        if (!_agent.pathPending)
        {
            if (_agent.remainingDistance <= minDist)
            {
                // With forceStopOnFinish the agent is left isStopped until the next GoTo call
                // clears it; otherwise its destination becomes its own position.
                if (forceStopOnFinish)
                {
                    _agent.isStopped = true;
                }
                else
                {
                    _agent.SetDestination(transform.position);
                }
                _sound.Running = false;
                return true;
            }
        }
        SetMovingAnimation();
        return false;
    }

    /// <summary>
    /// Same flow as GoToTarget for a fixed point, but a disabled agent counts as arrived (true),
    /// and a customSpeed of 0 means use the default speeds.
    /// </summary>
    public bool GoToPoint(float minDist, bool running, Vector3 point, bool forceStopOnFinish = true, float customSpeed = 0)
    {
        if (!_agent.enabled)
        {
            return true;
        }

        _agent.isStopped = false;

        _agent.stoppingDistance = minDist;

        NavMeshPath path = new NavMeshPath();
        _agent.CalculatePath(point, path);
        if (path.status == NavMeshPathStatus.PathInvalid)
        {
            _signalBus.Fire(new StopAnimalInteractionEvent { AnimalInfo = _animalInfo });
            return false;
        }

        if (!_agent.enabled)
        {
            return true;
        }

        if (Fall(running))
        {
            _agent.isStopped = true;
            return false;
        }

        _agent.isStopped = false;

        // _destinationPointTemp is reset just before the comparison, so the block runs for any
        // point other than the origin. SetDestination is only called when the sampled point
        // differs from the agent's current destination.
        _destinationPointTemp = Vector3.zero;
        if (_destinationPointTemp != point)
        {
            _destinationPointTemp = point;
            if (NavMesh.SamplePosition(point, out NavMeshHit hit, 100f, NavMesh.AllAreas))
            {
                if (_agent.destination != hit.position)
                {
                    _agent.isStopped = false;
                    _agent.SetDestination(hit.position);
                }
            }
        }

        HandleAgentAcceleration(running);

        if (running && !_animalInfo.Parameters.NeverRuns)
        {
            _sound.Running = true;
            _agent.speed = customSpeed != 0 ? customSpeed : _runningSpeed;
            _agent.angularSpeed = _agentRotationSpeed * _agentAngularAccelerationWhileRunningMultipler;
        }
        else
        {
            _agent.speed = customSpeed != 0 ? customSpeed : _walkingSpeed;
            _agent.angularSpeed = _agentRotationSpeed;
        }

        _agent.stoppingDistance = minDist;

        var distance = _agent.remainingDistance;
        // While crossing an active off-mesh link toward the goal, remainingDistance is replaced
        // with the straight-line distance from the parent to the destination.
        if (WantToTravelThroughNavMeshLink(_agent.currentOffMeshLinkData))
        {
            distance = Vector3.Distance(transform.parent.transform.position, _agent.destination);
        }

        if (!_agent.pathPending)
        {
            if (distance <= minDist)
            {
                if (forceStopOnFinish)
                {
                    _agent.isStopped = true;
                }
                else
                {
                    _agent.SetDestination(transform.position);
                }
                _sound.Running = false;
                return true;
            }
        }
        SetMovingAnimation();
        return false;
    }


    /// <summary>
    /// Reports pathInvalid for invalid and partial paths; only an invalid one fires
    /// StopAnimalInteractionEvent. A disabled agent gives false before the path check and true
    /// after it, with pathInvalid false in both cases.
    /// </summary>
    public bool GoToPoint(float minDist, bool running, Vector3 point, out bool pathInvalid, bool forceStopOnFinish = true, float customSpeed = 0)
    {
        if (!_agent.enabled)
        {
            pathInvalid = false;
            return false;
        }

        _agent.isStopped = false;
        pathInvalid = false;
        _agent.stoppingDistance = minDist;

        NavMeshPath path = new NavMeshPath();

        _agent.CalculatePath(point, path);

        if (path.status == NavMeshPathStatus.PathInvalid)
        {
            _signalBus.Fire(new StopAnimalInteractionEvent { AnimalInfo = _animalInfo });
            pathInvalid = true;
            return false;
        }

        if (path.status == NavMeshPathStatus.PathPartial)
        {
            pathInvalid = true;
            return false;
        }

        if (!_agent.enabled)
        {
            return true;
        }

        if (Fall(running))
        {
            _agent.isStopped = true;
            return false;
        }

        _agent.isStopped = false;

        _destinationPointTemp = Vector3.zero;
        if (_destinationPointTemp != point)
        {
            _destinationPointTemp = point;
            if (NavMesh.SamplePosition(point, out NavMeshHit hit, 100f, NavMesh.AllAreas))
            {
                if (_agent.destination != hit.position)
                {
                    _agent.isStopped = false;
                    _agent.SetDestination(hit.position);
                }
            }
        }

        HandleAgentAcceleration(running);

        if (running && !_animalInfo.Parameters.NeverRuns)
        {
            _sound.Running = true;
            _agent.speed = customSpeed != 0 ? customSpeed : _runningSpeed;
            _agent.angularSpeed = _agentRotationSpeed * _agentAngularAccelerationWhileRunningMultipler;
        }
        else
        {
            _agent.speed = customSpeed != 0 ? customSpeed : _walkingSpeed;
            _agent.angularSpeed = _agentRotationSpeed;
        }

        _agent.stoppingDistance = minDist;

        if (!_agent.pathPending)
        {
            if (_agent.remainingDistance <= _agent.stoppingDistance)
            {
                // Arrival also needs the parent's straight-line distance to the destination within
                // stopping distance, not just a short remaining path.
                if ((transform.parent.transform.position - _agent.destination).magnitude <= _agent.stoppingDistance)
                {
                    if (forceStopOnFinish)
                    {
                        _agent.isStopped = true;
                    }
                    else
                    {
                        _agent.SetDestination(transform.position);
                    }
                    _sound.Running = false;
                    return true;
                }
            }
        }

        SetMovingAnimation();
        return false;
    }

    /// <summary>
    /// True while a "Fall run" or "Fall walk" state is current. Otherwise, if allowed and the
    /// animator has a "Fall walk" state, it rolls once: 30% when running, 10% when walking. Either
    /// result starts a cooldown (20 to 30 s after a fall, 4 to 8 s after a miss), so there is one
    /// roll per cooldown. Animators without the state never fall.
    /// </summary>
    public bool Fall(bool running)
    {
        if (CompareAnimationName("Fall run") || CompareAnimationName("Fall walk"))
        {
            return true;
        }

        if (!_canFall)
        {
            return false;
        }

        if (Animation.Animator.HasState(0, Animator.StringToHash("Fall walk")) == false)
        {
            return false;
        }

        if (Random.value < (running ? 0.3f : 0.1f))
        {
            Invoke(nameof(EnableFall), GetRandom(_puppyFallingDelayAfterFall));
            _canFall = false;

            Animation.Animator.SetTrigger(running ? "FallRun" : "FallWalk");
            return true;
        }
        else
        {
            Invoke(nameof(EnableFall), GetRandom(_puppyFallingDelayIfCouldntFell));
            _canFall = false;
        }
        return false;
    }

    protected void EnableFall()
    {
        _canFall = true;
    }

    /// <summary>
    /// Restarts "Moving" from time 0 only when speed is above 0.2 and that state is not already
    /// current; nothing here switches it back.
    /// </summary>
    protected void SetMovingAnimation()
    {
        if (_agent.velocity.magnitude > 0.2f)
        {
            if (!CompareAnimationName("Moving"))
            {
                Animation.Animator.Play("Moving", 0, 0);
            }
        }
    }

    /// <summary>
    /// Eases the acceleration toward its target instead of jumping. Example: base 2, running target
    /// 20, at 60 fps the factor is 0.4 / 60 ≈ 0.0067, so the first step goes from 2 to about 2.12.
    /// </summary>
    protected void HandleAgentAcceleration(bool running = false)
    {
        if (ManualAccelerationHandling)
        {
            return;
        }

        float target = running ? _agentAcceleration * _agentAccelerationWhileRunningMultipler : _agentAcceleration;
        _currentAgentAcceleration = Mathf.Lerp(_currentAgentAcceleration, target, Time.smoothDeltaTime * _accelerationChangeSpeed);
        _agent.acceleration = _currentAgentAcceleration;
    }

    /// <summary>
    /// Turns the parent on the horizontal plane. _rotationTimer grows on every call and is the
    /// Slerp fraction from the current rotation, so the turn speeds up over time. Done when the dot
    /// exceeds 0.999 (about 2.6 degrees) or the angle from IsInaccurateAngleValid is within
    /// allowedInaccuracyAngle, which is compared with an Acos result and so is in radians. The
    /// timer is reset only on completion.
    /// </summary>
    public bool RotateToTarget(Transform target, float speed = 0, float allowedInaccuracyAngle = 0)
    {
        Vector3 targetPoint = target.position;
        targetPoint.y = transform.parent.transform.position.y;

        Vector3 dir = targetPoint - transform.parent.transform.position;
        Quaternion lookRotation = Quaternion.LookRotation(dir);
        _rotationTimer += (speed == 0 ? _rotateSpeed : speed) * Time.deltaTime;
        transform.parent.transform.rotation = Quaternion.Slerp(transform.parent.transform.rotation, lookRotation, _rotationTimer);

        Vector3 direction = (dir).normalized;
        float dot = Vector3.Dot(direction, transform.parent.transform.forward);

        if (dot > 0.999f || IsInaccurateAngleValid(dot , direction.magnitude, transform.parent.transform.forward.magnitude, allowedInaccuracyAngle))
        {
            _rotationTimer = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same turning as RotateToTarget without the inaccuracy option. A point at the parent's own
    /// horizontal position returns true before LookRotation is given a zero vector.
    /// </summary>
    public bool RotateToPoint(Vector3 point, float speed = 0)
    {
        Vector3 targetPoint = point;
        targetPoint.y = transform.parent.transform.position.y;

        Vector3 dir = targetPoint - transform.parent.transform.position;
        if (dir == Vector3.zero)
        {
            return true;
        }

        Quaternion lookRotation = Quaternion.LookRotation(dir);
        _rotationTimer += (speed == 0 ? _rotateSpeed : speed) * Time.deltaTime;
        transform.parent.transform.rotation = Quaternion.Slerp(transform.parent.transform.rotation, lookRotation, _rotationTimer);

        if (Vector3.Dot((targetPoint - transform.parent.transform.position).normalized, transform.parent.transform.forward) > 0.999f)
        {
            _rotationTimer = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// True while the agent has velocity, the turn toward the target is unfinished, or the smoothed
    /// turn force exceeds 0.01. The call to RotateToTarget also turns the animal as a side effect.
    /// </summary>
    public bool IsAnimalMovingOrRotatingTo(Transform target, float angleInaccurarcy = 0, float rotatingSpeed = 0)
    {
        if (_agent.velocity.magnitude > 0)
        {
            return true;
        }

        if (RotateToTarget(target.transform, rotatingSpeed, angleInaccurarcy) == false)
        {
            return true;
        }

        if (Mathf.Abs(Animation.TurnForceSmoothed) > 0.01f)
        {
            return true;
        }
        return false;
    }

    public bool CurrentlyPlayBiting()
    {
        // Animators without a "Bite" state report false instead of checking the state name.
        if (!Animation.Animator.HasState(0, Animator.StringToHash("Bite")))
        {
            return false;
        }

        return CompareAnimationName("Bite");
    }

    public void PlayBiteAnimation()
    {
        Animation.Animator.SetTrigger("Bite");
    }

    public bool StartEatingDrinking()
    {
        // Returns true so it fits the polling pattern.
        _animation.Eat(true);

        return true;
    }

    public bool Eat(SoundID eatingSound = SoundID.UNASSIGNED)
    {
        _sound.ToggleEatingSound(true, eatingSound);

        return true;
    }

    public bool Drink(SoundID drinkingSound = SoundID.UNASSIGNED)
    {
        _sound.ToggleDrinkingSound(true, drinkingSound);

        return true;
    }

    public void PlayMouthAudioOneShot(SoundID mouthAudioSoundID, SoundPriority priority = SoundPriority.High)
    {
        _sound.PlayMouthAudioOneShot(mouthAudioSoundID, priority);
    }

    public bool StopEatingDrinking()
    {
        _sound.ToggleEatingSound(false, SoundID.UNASSIGNED);
        _sound.ToggleDrinkingSound(false, SoundID.UNASSIGNED);
        _animation.Eat(false);

        return true;
    }

    public void DoHappyReaction()
    {
        // Picks one of the two happy animations with roughly equal odds.
        if (Random.value > 0.5f)
        {
            _animation.Happy1();
            return;
        }
        _animation.Happy2();
    }

    public void AskForSnackAnim()
    {
        _animation.AskForSnack();
    }

    public void CancelAskForSnack()
    {
        _animation.CancelAskForSnack();
    }

    /// <summary>
    /// Polled: refuses to sit while moving, and sets the sit animation on every call. It returns
    /// true only after SetAnimationFinished has been called. When sitting, any finished notice
    /// counts. When standing, only the "Second" label counts, and it is reset to "none". Any other
    /// notice is consumed and gives false.
    /// </summary>
    public bool Sit(bool sit)
    {
        if (sit == true)
        {
            if (_agent.velocity.magnitude > 0)
            {
                return false;
            }
        }
        _animation.Sit(sit);
        if (_animationFinished)
        {
            _animationFinished = false;

            if (!sit && _finishedAnimationText == _finishedSecondAnimation)
            {
                if (_finishedAnimationText == _finishedSecondAnimation)
                {
                    _finishedAnimationText = "none";
                }
                return true;
            }
            else if (sit == true)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Same finished-notice rules as Sit, for the toy-play animation.
    /// </summary>
    public bool PlayToy(bool togglePlayToy)
    {
        if (togglePlayToy == true)
        {
            if (_agent.velocity.magnitude > 0)
            {
                return false;
            }
        }
        _animation.PlayToy(togglePlayToy);
        if (_animationFinished)
        {
            _animationFinished = false;

            if (!togglePlayToy && _finishedAnimationText == _finishedSecondAnimation)
            {
                if (_finishedAnimationText == _finishedSecondAnimation)
                {
                    _finishedAnimationText = "none";
                }
                return true;
            }
            else if (togglePlayToy == true)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Same finished-notice rules as Sit. A dog starts its sleep sound when the sleep animation
    /// finishes, and any animal stops it when the wake-up reports "Second".
    /// </summary>
    public bool Sleep(bool toggleSleep)
    {
        if (toggleSleep == true)
        {
            if (_agent.velocity.magnitude > 0)
            {
                return false;
            }
        }
        _animation.Sleep(toggleSleep);
        if (_animationFinished)
        {
            _animationFinished = false;

            if (!toggleSleep && _finishedAnimationText == _finishedSecondAnimation)
            {
                if (_finishedAnimationText == _finishedSecondAnimation)
                {
                    _finishedAnimationText = "none";
                }

                _sound.ToggleSleepSound(false);

                return true;
            }
            else if (toggleSleep == true)
            {
                if (_animalInfo.Type == AnimalType.Dog)
                {
                    _sound.ToggleSleepSound(true);
                }

                return true;
            }
            return false;
        }
        return false;
    }

    public bool RaiseAnimation(bool toggleRaise)
    {
        _animation.Raise(toggleRaise);
        return true;
    }

    /// <summary>
    /// Called with the finished animation's label; the flag is consumed by the next Sit, PlayToy or
    /// Sleep call.
    /// </summary>
    public void SetAnimationFinished(string animationText)
    {
        _animationFinished = true;
        _finishedAnimationText = animationText;
    }

    /// <summary>
    /// True only on an activated off-mesh link whose end is no farther from the destination than
    /// its start, meaning the agent is crossing toward its goal.
    /// </summary>
    public bool WantToTravelThroughNavMeshLink(OffMeshLinkData data)
    {
        if (!_agent.isOnOffMeshLink)
        {
            return false;
        }

        if (!data.activated)
        {
            return false;
        }

        if (Vector3.Distance(data.endPos, _agent.destination) > Vector3.Distance(data.startPos, _agent.destination))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Ramps _walkingTimer up by 2 per second, so the result rises from 0 to _walkingSpeed in about
    /// 0.5 s. The timer can overshoot 1 by one step before being set to 1; Lerp clamps the output
    /// either way.
    /// </summary>
    float IncreaseSpeed()
    {
        return Mathf.Lerp(0f, _walkingSpeed, _walkingTimer = _walkingTimer <= 1 ? _walkingTimer += Time.deltaTime * 2 : 1);
    }

    /// <summary>
    /// Mirror of IncreaseSpeed: drops the timer by 2 per second until it is set to 0.
    /// </summary>
    protected float DecreaseSpeed()
    {
        return Mathf.Lerp(0f, _walkingSpeed, _walkingTimer = _walkingTimer >= 0 ? _walkingTimer -= Time.deltaTime * 2 : 0);
    }

    public bool InTransition()
    {
        return _animation.InTransition();
    }

    public bool CompareAnimationName(string name)
    {
        // Reads only layer 0's current state.
        return Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName(name);
    }

    protected float GetRandom(Vector2 minMax)
    {
        // Float overload, so both x and y are possible results.
        return Random.Range(minMax.x, minMax.y);
    }

    protected void CalculateSafeDistance()
    {
        Transform mouthBone = _animalInfo.Bones.GetCharacteristicBoneTransform(CharacteristicBoneName.Mouth);
        Vector3 animal = new Vector3(transform.position.x, 0, transform.position.z);
        Vector3 mouth = new Vector3(mouthBone.position.x, 0, mouthBone.position.z);
        _safeDistance = Vector3.Distance(animal, mouth) * _safeDistanceMultiplier;
    }

    private bool IsInaccurateAngleValid(float dot, float lengthA, float lengthB, float inaccuracy)
    {
        // Both lengths come from normalized vectors, so they are about 1 and the result is close
        // to the plain angle between the directions, in radians.
        return Mathf.Abs(Mathf.Acos(dot / lengthA * lengthB)) <= inaccuracy;
    }

}
