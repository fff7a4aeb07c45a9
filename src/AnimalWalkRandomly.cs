/*
 * Walks an animal to random points in its location, sits it for 7 to 14 seconds at each, and
 * repeats. DoActions loops through steps 0, 1 and 2 via Animal.ActionIndex. Step 0 walks once the
 * cooldown is over, step 1 sits and arms the cooldown, and step 2 makes mouth sounds until the
 * cooldown runs out and the animal stands, which picks the next point and returns to step 0.
 * Update counts the cooldown down and adds to a boredom timer whose limit OnStartAction draws;
 * passing that limit sets UnableToUse. An incomplete location chain sets _forceStop, which ends
 * the action on the first DoActions call.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimalWalkRandomly : MonoBehaviour, IUsableByAnimal
{
    /// <summary>
    /// Seconds of boredom before UnableToUse is set; it is 20 until OnStartAction draws a new
    /// value.
    /// </summary>
    private int _boredAfter = 20;
    private Vector3 _randomPoint;
    private float _coolDownTimer;
    private float _boringTimer;
    /// <summary>
    /// Set when step 2 finishes standing up and cleared when step 0 starts walking.
    /// </summary>
    private bool _waiting;
    private bool _forceStop;
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Randomly;
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; }

    private void Update()
    {
        Timer();
        Boring();
    }

    private void Boring()
    {
        // The comparison with false goes through the type's conversion to bool; the timer runs
        // only while an animal is bound.
        if (Animal == false)
        {
            return;
        }

        _boringTimer += Time.deltaTime;
        if (_boringTimer <= _boredAfter)
        {
            return;
        }



        // Only the flag is raised here; DoActions never reads it, and the timer keeps counting.
        UnableToUse = true;
    }

    public bool CanDoAction( AnimalAI animalAi )
    {
        if ( animalAi.AnimalInfo.LocationChecker.Location == null )
        {
            return false;
        }

        return true;
    }

    public void OnStartAction( AnimalAI animalAi )
    {
        _forceStop = false;
        Animal = animalAi;
        // Any missing link means no point can be picked, so the run is marked to end on the first
        // DoActions call.
        if ( Animal == null 
             || Animal.AnimalInfo == null 
             || Animal.AnimalInfo.LocationChecker == null
             || Animal.AnimalInfo.LocationChecker.Location == null )
        {
            _forceStop = true;
            return;
        }
        _randomPoint = Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(Animal.gameObject.transform.position.y);
        // The integer overload of Random.Range excludes 80, so boredom sets in after 20 to 79
        // seconds.
        _boredAfter = Random.Range(20, 80);
    }

    private void Timer()
    {
        if (_coolDownTimer <= 0)
        {
            return;
        }
        _coolDownTimer -= Time.deltaTime;
    }

    public bool DoActions( AnimalBehaviourController animalBehaviour, AnimalAI animalAi )
    {
        if ( _forceStop )
        {
            return true;
        }

        if ( Animal == null )
        {
            return true;
        }

        if ( animalBehaviour == null )
        {
            return true;
        }

        switch (Animal.ActionIndex)
        {
            case 0:
                // Walking waits while any cooldown is still running.
                if (_coolDownTimer <= 0)
                {
                    _waiting = false;
                    // Draws a red line from the animal to its goal for debugging in the editor.
                    Debug.DrawLine(Animal.transform.position, _randomPoint, Color.red);
                    if (animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, false, _randomPoint, true, 0))
                    {
                        Animal.ActionIndex ++;
                    }
                }
                break;
            case 1:
                if (animalBehaviour.Sit(true) )
                {
                    // Integer range: the animal stays seated for 7 to 14 seconds.
                    _coolDownTimer = Random.Range(7, 15);
                    Animal.ActionIndex++;
                }
                break;
            case 2:
                animalBehaviour.MakeMouthSoundRandomly(5, 14);
                if (_coolDownTimer <= 0 && !_waiting)
                {
                    // The next point is drawn only after standing up succeeds, so the old point
                    // stays until then.
                    if (animalBehaviour.Sit(false))
                    {
                        _waiting = true;
                        _randomPoint = Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(Animal.gameObject.transform.position.y);
                        Animal.ActionIndex = 0;
                    }
                }
                break;
        }
        // The loop never ends by itself; the action finishes only through _forceStop, a missing
        // animal or behaviour, or BreakAction.
        return false;
    }

    public bool BreakAction( AnimalBehaviourController animalBehaviour, AnimalAI animalAi )
    {
        // A moving animal is halted at its own position and done, and one starting to sit is
        // waited on. A seated one is told to stand. The break ends once SitToIdle is no longer
        // playing.
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Moving"))
        {
            animalBehaviour.GoToPoint(1f, false, animalAi.transform.position, true, 0);
            return true;
        }
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("StartSitting"))
        {
            return false;
        }
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Sitting"))
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("SitToIdle"))
            {
                animalBehaviour.Sit(false);
            }
            return false;
        }
        return !animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("SitToIdle");
    }

    public void FinishWithAction()
    {
        // _forceStop is not cleared here; OnStartAction resets it on the next run.
        _boringTimer = 0;
        UnableToUse = false;
        Animal = null;
    }
}
