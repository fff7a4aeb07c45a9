/*
 * Drives an animal between random points inside its location until a boredom period runs out.
 * Update counts down a cooldown and, while an animal is bound, adds frame time to a boredom timer.
 * Once that timer passes _boredAfter seconds, _forceStop makes the next DoActions return true.
 * DoActions waits out the cooldown and any sitting state, picks a new point when none is set or
 * the current one is unreachable, and picks the next point on arrival. Virtual members let
 * subclasses change the acceptance test, the position source and the arrival handling.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimalRunRandomly : MonoBehaviour, IUsableByAnimal
{
    /// <summary>
    /// Range in seconds, x to y, for the pause before heading to the next point; it is only applied
    /// when _dontWaitForAntoherDestination is true.
    /// </summary>
    [SerializeField] Vector2 _searchingAnotherPointTime = new Vector2(0, 3);
    [SerializeField] protected int _boredAfter = 20;
    [SerializeField] protected bool _canRun = true;
    /// <summary>
    /// When true, GoToPoint receives false for its wait argument and RandomizePoint adds a random
    /// cooldown.
    /// </summary>
    protected bool _dontWaitForAntoherDestination;
    [SerializeField] protected float _walkingSpeed;

    /// <summary>
    /// Null means no destination yet; OnStartAction resets it so each run picks a fresh point.
    /// </summary>
    protected Vector3? _randomPoint = null;
    protected float _coolDownTimer;
    public float _boringTimer;
    protected bool _forceStop;
    public virtual ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public virtual AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool NotInterruptible { get; set; }
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Randomly;
    public Transform TargetToLookAt { get; set; }
    public bool CurrentlyUsed { get; set; }
    public bool IsImportant { get; set; }

    private void Update()
    {
        Timer();
        Boring();
    }

    private void Boring()
    {
        // The comparison with false goes through the type's conversion to bool; the boredom timer
        // advances only while an animal is bound.
        if (Animal == false)
        {
            return;
        }

        _boringTimer += Time.deltaTime;
        // With _boredAfter 20, the stop is set in the first frame after the timer exceeds 20
        // seconds, not at exactly 20.
        if (_boringTimer <= _boredAfter)
        {
            return;
        }

        // Only FinishWithAction clears this flag, so the action keeps reporting done until it is
        // finished.
        _forceStop = true;
    }

    /// <summary>
    /// Each link of the chain is checked because RandomPosition later reads LocationChecker to pick
    /// points.
    /// </summary>
    public virtual bool CanDoAction( AnimalAI animalAi )
    {
        if ( animalAi == null )
        {
            return false;
        }

        if ( animalAi.AnimalInfo == null )
        {
            return false;
        }

        if ( animalAi.AnimalInfo.LocationChecker == null )
        {
            return false;
        }

        if ( animalAi.AnimalInfo.LocationChecker.Location == null )
        {
            return false;
        }

        return true;
    }

    public virtual void OnStartAction( AnimalAI animalAi )
    {
        _boringTimer = 0;
        Animal = animalAi;
        _randomPoint = null;
    }

    private void Timer()
    {
        if (_coolDownTimer <= 0)
        {
            return;
        }
        _coolDownTimer -= Time.deltaTime;
    }

    public virtual bool DoActions( AnimalBehaviourController animalBehaviour, AnimalAI animalAi )
    {
        if ( _forceStop )
        {
            return true;
        }

        if ( _coolDownTimer > 0 )
        {
            return false;
        }

        // Movement is deferred while Sit(false) returns true or the sitting animation is still on,
        // so walking never starts from a seated pose.
        if ( animalAi.Behaviour.Sit( false ) )
        {
            return false;
        }

        if ( animalAi.Behaviour.Animation.IsSitting() )
        {
            return false;
        }
        
        // An unreachable point is replaced rather than walked toward; the new point is tried on
        // the next call.
        if ( !_randomPoint.HasValue || !animalBehaviour.CheckIfCanReach( _randomPoint.Value ) )
        {
            RandomizePoint( animalAi );
            return false;
        }

        // On arrival a new point is picked at once, so the loop runs until boredom or a break ends
        // it.
        if ( animalBehaviour.GoToPoint( animalBehaviour.SafeDistance, _canRun, _randomPoint.Value, !_dontWaitForAntoherDestination, _walkingSpeed ) )
        {
            ReachedDestination( animalAi );
        }
        return false;
    }

    public bool BreakAction( AnimalBehaviourController animalBehaviour, AnimalAI animalAi )
    {
        // While Sit(false) returns true the break is not complete and is retried; otherwise the
        // animal is sent to its own position to halt it.
        if ( animalAi.Behaviour.Sit( false ) )
        {
            return false;
        }
        animalBehaviour.GoToPoint( 1f, false, animalAi.transform.position, true, 0 );
        return true;
    }

    public virtual void FinishWithAction()
    {
        // Clearing Animal also pauses the boredom timer in Update until OnStartAction binds the
        // next animal.
        _boringTimer = 0;
        UnableToUse = false;
        Animal = null;
        _forceStop = false;
    }

    protected virtual Vector3 RandomPosition( AnimalInfo animal )
    {
        return animal.LocationChecker.GetRandomPosInsideLocation(Animal.gameObject.transform.position.y);
    }

    protected virtual void ReachedDestination(AnimalAI animalAi)
    {
        RandomizePoint(animalAi);
    }

    protected void RandomizePoint(AnimalAI animalAi)
    {
        // A null animal leaves the previous point in place.
        if ( animalAi == null )
        {
            return;
        }
        _randomPoint = RandomPosition( animalAi.AnimalInfo );
        if (_dontWaitForAntoherDestination)
        {
            // The float overload of Random.Range includes both ends, so with the default (0, 3)
            // the pause is anywhere from 0 to 3 seconds.
            _coolDownTimer = Random.Range(_searchingAnotherPointTime.x, _searchingAnotherPointTime.y);
        }
    }

    public class Task
    {
        public Func<bool> Action;
        public Func<bool> AdditionalAction;
    }
}
