/*
 * Horse-specific animation control on top of AnimalAnimationController. Bool and trigger
 * parameters use precomputed hashes, and named states are played with Animator.Play. The paired
 * rub-head and launch methods won't start while either state of their pair is active, so an
 * ongoing pair clip isn't restarted. Update also drives a random idle blend: while
 * ChooseRandomIdle is set, it picks a new target for the RandomIdle float now and then and eases
 * toward it.
 */
using System.Collections.Generic;
using UnityEngine;

public class HorseAnimationController : AnimalAnimationController
{
    private readonly int _jump = Animator.StringToHash("Jump");
    private readonly int _eatGrass = Animator.StringToHash("EatingGrass");
    private readonly int _lickSalt = Animator.StringToHash("LickSalt");
    private readonly int _rollInMud = Animator.StringToHash("Mud");
    private readonly string _scratching = "Scratch";
    private readonly string _rubHeadHorse1 = "RubHeadThisHorse";
    private readonly string _rubHeadHorse2 = "RubHeadOtherHorse";
    private readonly string _launch1 = "Idle Launch 1";
    private readonly string _launch2 = "Idle Launch 2";

    /// <summary>
    /// Rate factor for easing RandomIdle: at 2.5 and 50 fps, each frame closes 5% of the remaining
    /// gap.
    /// </summary>
    [SerializeField]
    [Range(0,5)]
    private float _idleSwitchSmoothness = 2.5f;

    [SerializeField] 
    private List<string> _neighs;

    /// <summary>
    /// Lower and upper bounds, in seconds, for how long each random idle target is held.
    /// </summary>
    [SerializeField]
    private Vector2 _minMaxIdleTime;
    
    [SerializeField]
    private Vector2Int _minMaxIdleValue;

    private float _randomIdleTimer;
    private float _currentIdle;
    private float _idleToSet;

    private bool _chooseRandomIdle = false;

    public bool ChooseRandomIdle
    {
        get => _chooseRandomIdle;
        set => _chooseRandomIdle = value;
    }

    protected override void Update()
    {
        base.Update();
        SetRandomIdle();
    }

    public void SetEatingGrass(bool toggle)
    {
        _animator.SetBool(_eatGrass, toggle);
    }

    public void SetLickSalt(bool toggle)
    {
        _animator.SetBool(_lickSalt, toggle);
    }
    
    public void SetRollingInMud(bool toggle)
    {
        _animator.SetBool(_rollInMud, toggle);
    }

    /// <summary>
    /// Plays the state named by _rubHeadHorse1, while RubHeadHorseThis plays the other one; both
    /// are skipped while either state is running.
    /// </summary>
    public void RubHeadHorseOther()
    {
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName(_rubHeadHorse1))
        {
            return;
        }
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName(_rubHeadHorse2))
        {
            return;
        }

        _animator.Play(_rubHeadHorse1);
    }
    
    public override bool IsLying()
    {
        // Transitions on layer 0 also count as lying, so this is true during any blend on that
        // layer.
        return IsInState("LieToIdle") || IsInState("Lying") || IsInState("Idle Lie Down Mid Mud") || IsInState("Idle Lie Down Out") || Animator.IsInTransition(0);
    }

    public bool IsLaunching()
    {
        return IsInState(_launch1) || IsInState(_launch2);
    }
    
    public void RubHeadHorseThis()
    {
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName(_rubHeadHorse1))
        {
            return;
        }

        if (_animator.GetCurrentAnimatorStateInfo(0).IsName(_rubHeadHorse2))
        {
            return;
        }
        _animator.Play(_rubHeadHorse2);
    }
    
    public void LaunchAtHorse()
    {
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName(_launch1))
        {
            return;
        }

        if (_animator.GetCurrentAnimatorStateInfo(0).IsName(_launch2))
        {
            return;
        }

        _animator.Play(_launch1);
    }
    
    public void HorseLaunchingAtMe()
    {
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName(_launch1))
        {
            return;
        }

        if (_animator.GetCurrentAnimatorStateInfo(0).IsName(_launch2))
        {
            return;
        }

        _animator.Play(_launch2);
    }

    /// <summary>
    /// Does nothing while any neigh state is already playing or when the list is empty.
    /// </summary>
    public void PlayRandomNeigh()
    {
        foreach (string randomNeighString in _neighs)
        {
            if (_animator.GetCurrentAnimatorStateInfo(0).IsName(randomNeighString))
            {
                return;
            }
        }

        if (_neighs.Count == 0)
        {
            return;
        }

        _animator.Play(_neighs[Random.Range(0, _neighs.Count)]);
    }
    
    public void Scratch(bool toggle)
    {
        _animator.SetBool(_scratching, toggle);
    }
    

    public void Jump()
    {
        _animator.SetTrigger(_jump);
    }
    
    /// <summary>
    /// While the random idle timer is still running, SetRandomIdle overwrites this value on the
    /// next frame.
    /// </summary>
    public void SetIdle(int index = 0)
    {
        _animator.SetFloat("RandomIdle", index);
    }

    /// <summary>
    /// When the timer has run out and ChooseRandomIdle is off, nothing writes RandomIdle, so the
    /// last value stays. Otherwise a new duration and a target from 0 to 3 are chosen (the int
    /// Random.Range excludes 4), and the following frames ease toward that target.
    /// </summary>
    private void SetRandomIdle()
    {
        if (_randomIdleTimer <= 0)
        {
            if (!ChooseRandomIdle)
            {
                return;
            }
            
            _randomIdleTimer = Random.Range(_minMaxIdleTime.x, _minMaxIdleTime.y);

            _idleToSet = Random.Range(0, 4);
        }

        else
        {
            _currentIdle = Mathf.Lerp(_currentIdle, _idleToSet, _idleSwitchSmoothness * Time.deltaTime);
            _animator.SetFloat("RandomIdle", _currentIdle);

            _randomIdleTimer -= Time.deltaTime;
        }
    }
}
