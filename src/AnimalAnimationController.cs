/*
 * Drives an animal's Animator and its NavMeshAgent height offset from gameplay calls. Each frame,
 * Update writes the agent's speed and a smoothed yaw rate into Animator floats, then refreshes the
 * patting controller. Public methods set bools and triggers by parameter name; the methods that
 * switch on a looping state first clear every bool and trigger, so only the requested one stays
 * set. Coroutine helpers poll base layer 0 at each end of frame until a named state is current and
 * not in transition, then run a callback. Start records the agent's original base offset, which
 * the offset methods build on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UnityEngine.AI;
using System;

public class AnimalAnimationController : MonoBehaviour
{
    /// <summary>
    /// Created here, but its dependencies are injected only in Start through the container, and
    /// Refresh is called from every Update.
    /// </summary>
    public PattingAnimationController PattingAnimationController = new PattingAnimationController();

    [Inject] private DiContainer _container;
    [Inject] private AnimalBehaviourController _animalBehaviourController;

    [SerializeField]
    protected float _rotationSmoothness = 2f;

    [SerializeField] protected Animator _animator;
    public Animator Animator => _animator;
    [SerializeField] protected NavMeshAgent _agent;

    private WaitForEndOfFrame _waitForEndOfFrame = new WaitForEndOfFrame();

    #region animations;

    /// <summary>
    /// Parameter names used with the Animator's SetBool, SetTrigger and SetFloat, which look
    /// parameters up by string.
    /// </summary>
    protected readonly string _lieOnPillow = "LieOnPillow";
    protected readonly string _animMoving = "Moving";
    protected readonly string _animTurning = "Turning";
    protected readonly string _sit = "Sit";
    protected readonly string _sleep = "Sleep";
    protected readonly string _poop = "Poop";
    protected readonly string _pee = "Pee";
    protected readonly string _eat = "Eat";
    protected readonly string _raise = "Raise";
    protected readonly string _syringe = "Syringe";
    protected readonly string _bloodSampling = "BloodSampling";
    protected readonly string _happy1 = "HappyReaction1";
    protected readonly string _happy2 = "HappyReaction2";
    protected readonly string _eyeDrop = "EyeDrop";
    protected readonly string _patting = "Patting";
    protected readonly string _pattingBlendFloat = "PattingBlend";
    protected readonly string _pattingDirectionBlend = "PattingDirection";
    protected readonly string _eatFromHand = "EatFromHand";
    protected readonly string _drinkFromSpoon = "Spoon";
    protected readonly string _enterCar = "EnterCar";
    protected readonly string _mouthSound = "MouthSound";
    protected readonly string _askforSnack = "AskForSnack";
    protected readonly string _playToy = "PlayToy";
    protected readonly string _sadness = "Sadness";
    protected readonly string _playWithAnimalAnimationSelect = "PlayWithAnimal";
    protected readonly string _cleanEarsTrigger = "CleanEars";

    #endregion

    private Quaternion _previousRotation;
    private float _startOffset;
    /// <summary>
    /// Low-pass filtered yaw rate, written to the Turning parameter; it is set to zero on frames
    /// where Time.deltaTime is zero.
    /// </summary>
    public float TurnForceSmoothed { get; private set; }

    private AnimalInfo _animal;

    private void Start()
    {
        _animal = GetComponent<AnimalInfo>();
        // Kept so SetYOffset and ReturnToDefaultOffset work from the agent's configured offset
        // instead of piling offsets on top of each other.
        _startOffset = _agent.baseOffset;
        _container.Inject(PattingAnimationController);
    }

    private Vector3 _angularVelocity;

    protected virtual void Update()
    {
        // MovingAnimation writes TurnForceSmoothed before HandleSmoothRotation updates it, so the
        // Turning parameter trails the rotation by one frame.
        MovingAnimation();
        HandleSmoothRotation();
        PattingAnimationController.Refresh();
    }

    private void MovingAnimation()
    {
        // NaN is never pushed into the Animator; the previous Turning value stays instead.
        if(!float.IsNaN(TurnForceSmoothed))
        {
            _animator.SetFloat(_animTurning, TurnForceSmoothed);
        }
        // Turning is written even without an agent; Moving is written only when an agent exists
        // and is enabled.
        if (_agent == null)
            return;
        if (!_agent.enabled)
            return;

        // When the behaviour controller wants to cross the current off-mesh link, Moving gets the
        // agent's configured speed instead of its actual velocity magnitude.
        bool isInLink = _animalBehaviourController.WantToTravelThroughNavMeshLink(_agent.currentOffMeshLinkData);
        _animator.SetFloat(_animMoving, isInLink ? _agent.speed : _agent.velocity.magnitude);
    }

    /// <summary>
    /// Switching on clears all other bools and triggers first; switching off clears only Sit and
    /// leaves the rest untouched.
    /// </summary>
    public void Sit(bool toggle)
    {
        if(toggle)
        {
            ResetAllAnimatorParameters();
        }
        _animator.SetBool(_sit, toggle);
    }

    /// <summary>
    /// Also true during SitToIdle, so an animal that is standing back up still counts as sitting.
    /// </summary>
    public bool IsSitting()
    {
        if (IsInState("StartSitting"))
            return true;
        if (IsInState("Sitting"))
            return true;
        if (IsInState("SitToIdle"))
            return true;
        return false;
    }

    /// <summary>
    /// The state is matched as a path under the base layer's name, so "Sit" on a layer named "Base
    /// Layer" is compared as the hash of "Base Layer.Sit".
    /// </summary>
    public void WaitForAnimationStart(string stateName, Action action)
    {
        StartCoroutine(WaitForAnimation(stateName, action));
    }
    /// <summary>
    /// IsName accepts either a short state name or a full path, unlike the hash comparison used by
    /// WaitForAnimationStart.
    /// </summary>
    public void WaitForAnimationStateStart(string stateName, Action action)
    {
        StartCoroutine(WaitForAnimationState(stateName, action));
    }

    /// <summary>
    /// Only layer 0 is checked; states on other layers never match.
    /// </summary>
    public bool IsInState(string stateName)
    {
        return _animator.GetCurrentAnimatorStateInfo(0).IsName(stateName);
    }

    public virtual bool IsLying()
    {
        return IsInState("LieToIdle") || IsInState("Lying");
    }

    public virtual bool IsSleeping()
    {
        return IsInState("Sleep");
    }

    /// <summary>
    /// The value is clamped to 0..1, so 1.4 becomes 1 and -0.2 becomes 0.
    /// </summary>
    public void SetMood(float value)
    {
        _animator.SetFloat(_sadness, Mathf.Clamp(value, 0f, 1f));
    }

    /// <summary>
    /// Unlike Sit or Sleep, this leaves every other parameter as it is.
    /// </summary>
    public void ToggleLieOnPillow(bool toggle)
    {
        _animator.SetBool(_lieOnPillow, toggle);
    }

    public void PlayToy(bool toggle)
    {
        if (toggle)
        {
            ResetAllAnimatorParameters();
        }
        _animator.SetBool(_playToy, toggle);
    }

    public void Sleep(bool toggle)
    {
        if(toggle)
        {
            ResetAllAnimatorParameters();
        }
        _animator.SetBool(_sleep, toggle);
    }

    public void Poop()
    {
        _animator.SetTrigger(_poop);
    }
    public void Pee()
    {
        _animator.SetTrigger(_pee);
    }

    /// <summary>
    /// Also true during any layer-0 transition, whichever states the transition connects.
    /// </summary>
    public virtual bool IsPeeing()
    {
        return IsInState(_pee) || Animator.IsInTransition(0);
    }
    public void Eat(bool toggle)
    {
        if(toggle)
        {
            ResetAllAnimatorParameters();
        }
        _animator.SetBool(_eat, toggle);
    }

    public void Raise(bool toggle)
    {
        if (toggle)
        {
            ResetAllAnimatorParameters();
        }
        _animator.SetBool(_raise, toggle);
    }
    public void SetPattingBlendFloat(float value, float direction)
    {
        _animator.SetFloat(_pattingBlendFloat, value);
        _animator.SetFloat(_pattingDirectionBlend, direction);
    }

    public void Patting(bool toggle)
    {
        _animator.SetBool(_patting, toggle);
    }

    public void ForceMovementAnimation(float speed)
    {
        _animator.SetFloat(_animMoving, speed);
    }
    public void ForceMovementAnimation(float speed, float turning)
    {
        _animator.SetFloat(_animMoving, speed);
        _animator.SetFloat(_animTurning, turning);
    }
    public void Syringe()
    {
        _animator.SetTrigger(_syringe);
    }

    public void BloodSampling()
    {
        _animator.SetTrigger(_bloodSampling);
    }

    public void EyeDrop()
    {
        _animator.SetTrigger(_eyeDrop);
    }

    public void EatFromHand()
    {
        _animator.SetTrigger(_eatFromHand);
    }

    public void DrinkFromSpoon()
    {
        _animator.SetTrigger(_drinkFromSpoon);
    }

    public void Happy1()
    {
        _animator.SetTrigger(_happy1);
    }

    public void Happy2()
    {
        _animator.SetTrigger(_happy2);
    }

    public void EnterCar()
    {
        _animator.SetTrigger(_enterCar);
    }

    public void MouthSound()
    {
        _animator.SetTrigger(_mouthSound);
    }

    public void AskForSnack()
    {
        _animator.SetTrigger(_askforSnack);
    }

    public void PlayCleanEarsAnimation()
    {
        _animator.SetTrigger(_cleanEarsTrigger);
    }

    public void CancelAskForSnack()
    {
        _animator.ResetTrigger(_askforSnack);
    }

    /// <summary>
    /// The int is stored in a float parameter, so 2 becomes 2.0.
    /// </summary>
    public void SetPlayWithAnimalAnimation(int animation)
    {
        _animator.SetFloat(_playWithAnimalAnimationSelect, animation);
    }

    /// <summary>
    /// The offset is absolute from the start value rather than cumulative: with a start of 0.1,
    /// calling this with 0.05 twice still gives 0.15.
    /// </summary>
    public void SetYOffset(float value)
    {
        _agent.baseOffset = _startOffset + value;
    }

    public void ReturnToDefaultOffset()
    {
        _agent.baseOffset = _startOffset;
    }

    public bool InTransition()
    {
        return _animator.IsInTransition(0);
    }

    protected void CalculateTurningSpeed()
    {
        
    }

    /// <summary>
    /// Float and Int parameters are kept, so Moving, Turning, Sadness and the patting blends keep
    /// their values across the reset.
    /// </summary>
    protected void ResetAllAnimatorParameters()
    {
        foreach (var parameter in _animator.parameters)
        {
            if (parameter.type == AnimatorControllerParameterType.Trigger)
            {
                _animator.ResetTrigger(parameter.name);
            }
            if (parameter.type == AnimatorControllerParameterType.Bool)
            {
                _animator.SetBool(parameter.name, false);
            }
        }
    }

    protected IEnumerator WaitForAnimation(string stateName, Action action)
    {
        // The loop also waits out any layer-0 transition, so the callback fires only once the
        // state is fully entered; if the state is never reached, the coroutine keeps polling.
        while(_animator.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash(_animator.GetLayerName(0) + "." + stateName) || InTransition())
        {
            yield return _waitForEndOfFrame;
        }
        // A null action is allowed; nothing is called.
        action?.Invoke();
    }

    protected IEnumerator WaitForAnimationState(string stateName, Action action)
    {
        while (!IsInState(stateName) || InTransition())
        {
            yield return _waitForEndOfFrame;
        }
        action?.Invoke();
    }

    protected void HandleSmoothRotation()
    {
        // Returns before _previousRotation is updated, so any rotation made during a paused frame
        // is counted on the next frame.
        if (Time.deltaTime == 0)
        {
            TurnForceSmoothed = 0;
            return;
        }
        // This gives the rotation change since the last call.
        Quaternion deltaRotation = transform.rotation * Quaternion.Inverse(_previousRotation);
        _previousRotation = transform.rotation;

        deltaRotation.ToAngleAxis(out float angle, out Vector3 axis);
        // ToAngleAxis returns 0..360 degrees, and wrapping values above 180 gives a signed angle,
        // so 350 becomes -10.
        if (angle > 180f)
            angle -= 360f;

        // The angle in degrees is scaled by the axis, so the y component is the signed yaw turned
        // during this frame.
        _angularVelocity = (angle * axis);

        // The target is this frame's yaw in degrees (not a per-second rate) divided by 3; with
        // smoothDeltaTime 0.016 and smoothness 2, t is 0.032, so the value moves about 3% of the
        // way toward the target each frame.
        TurnForceSmoothed = Mathf.Lerp(
            TurnForceSmoothed,
            _angularVelocity.y / 3f,
            Time.smoothDeltaTime * _rotationSmoothness
        );
    }
}
