/*
 * Sends an animal to a random point in its location, lies it down for 20 to 54 seconds, then gets
 * it back up. DoActions is a three-step state machine keyed on Animal.ActionIndex. Step 0 walks to
 * the point, step 1 lies down and arms the cooldown, and step 2 makes random mouth sounds until
 * Update has counted the cooldown down and the animal has stood up. BreakAction unwinds whatever
 * animator state is current, and FinishWithAction restores random looking and unbinds the animal.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimalSleepRandomly : MonoBehaviour, IUsableByAnimal
{
    private Vector3? _randomPoint;
    public float _coolDownTimer;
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
    }

    public bool CanDoAction( AnimalAI animalAi )
    {
        // Sleeping needs a location to pick the lying spot from.
        if ( animalAi.AnimalInfo.LocationChecker.Location == null )
        {
            return false;
        }

        return true;
    }

    public void OnStartAction( AnimalAI animalAi )
    {
        Animal = animalAi;
        // Without a location the point stays null, and step 0 of DoActions calls this again on
        // every call until a location exists.
        if ( Animal.AnimalInfo.LocationChecker.Location == null )
        {
            _randomPoint = null;
            return;
        }
        _randomPoint = Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(Animal.gameObject.transform.position.y);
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
        // ActionIndex is read from the bound AnimalAI, so the current step persists between calls.
        switch (Animal.ActionIndex)
        {
            case 0:
                if (_randomPoint == null)
                {
                    OnStartAction(animalAi);
                }
                else
                {
                    var success = false;
                    // A true return advances to lying down; if the out flag comes back true, the
                    // whole action ends at once instead, even in a frame where the step was
                    // advanced.
                    if ( animalBehaviour.GoToPoint( 0.5f, false, _randomPoint.Value, out success, true, 0 ) )
                    {
                        Animal.ActionIndex++;
                    }
                    if ( success )
                    {
                        return true;
                    }
                }
                break;
            case 1:
                // Looking around is switched off while lying; waking in step 2 or FinishWithAction
                // turns it back to random.
                LookAtTarget = LookingAtTarget.Off;
                if (animalBehaviour.Sleep(true))
                {
                    // The integer overload of Random.Range excludes the upper bound, so the sleep
                    // lasts 20 to 54 seconds, counted down in Update.
                    _coolDownTimer = Random.Range(20, 55);
                    Animal.ActionIndex++;
                }
                break;
            case 2:
                animalBehaviour.MakeMouthSoundRandomly(5, 14);
                if (_coolDownTimer <= 0)
                {
                    LookAtTarget = LookingAtTarget.Randomly;
                    // Sleep(false) is requested on each call after the cooldown until it returns
                    // true, which ends the action.
                    if (animalBehaviour.Sleep(false))
                    {
                        return true;
                    }
                }
                break;
        }
        return false;
    }

    public bool BreakAction( AnimalBehaviourController animalBehaviour, AnimalAI animalAi )
    {
        // Waking is requested first, and then the layer-0 state decides the outcome. A moving
        // animal is halted at its own position and done. One still lying down is waited on, and a
        // lying one is pushed into LieToIdle.
        animalBehaviour.Sleep(false);
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Moving"))
        {
            animalBehaviour.GoToPoint(1f, false, animalAi.transform.position, true, 0);
            return true;
        }
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("StartLie"))
        {
            return false;
        }
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Lying"))
        {
            if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("LieToIdle"))
            {
                animalBehaviour.Animation.Animator.Play("LieToIdle", 0, 0);
            }
            return false;
        }
        // The break completes only once the stand-up clip LieToIdle is no longer playing.
        return !animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("LieToIdle");
    }

    public void FinishWithAction()
    {
        LookAtTarget = LookingAtTarget.Randomly;
        UnableToUse = false;
        Animal = null;
    }
}
