/*
 * Runs a play session between this animal and a partner set through SetFoundAnimal, cycling
 * through three steps held in Animal.ActionIndex. Step 0 walks this animal between random points
 * while the partner follows. Step 1 brings the two face to face and starts paired play animations.
 * Step 2 holds the partner in front until both animators leave the play state, then returns to
 * step 0. OnStartAction queues the partner's companion action through the signal bus, DoActions is
 * called repeatedly until it returns true, and BreakAction and FinishWithAction send StopPlay to
 * any animator still playing.
 */
using System;
using UnityEngine;
using Zenject;

public class PlayWithOtherKittyAction : MonoBehaviour
{
    [Inject] readonly SignalBus _signalBus;
    
    [SerializeField] private GameObject _kittyPlayingWithAnimalactionObject;
    [SerializeField] private float _joyAmount = 0.8f;
    
    private IUsableByAnimal _dogPlayingWithAnimalAction;
    private AnimalAI _foundAnimal;
    
    private Vector3 _goToPoint;

    private int _actionCounter;

    private int _maxActions;
    
    /// <summary>
    /// Seconds until the next Fun boost. Its default of 0 makes the first running call boost at
    /// once.
    /// </summary>
    private float _joyDelay;

    private string[] _playAnimations = new[] {"PlayWithKitty1", "PlayWithKitty2"};

    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; }
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Always;
    
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Only an animator whose base layer is currently in PlayWithKitty gets the StopPlay
        // trigger. The check is made for both animals.
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithKitty"))
            animalBehaviour.Animation.Animator.SetTrigger("StopPlay");

        if (_foundAnimal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithKitty"))
            _foundAnimal.Behaviour.Animation.Animator.SetTrigger("StopPlay");
        
        return true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // A step is either an arrival in step 0 or a finished play round in step 2. The session
        // ends once the count reaches the 25 to 29 drawn in OnStartAction. Each guard below
        // returns true, and the method returns false while play continues.
        if (_actionCounter >= _maxActions)
            return true;
        
        if (_foundAnimal == null)
            return true;
        
        if (_foundAnimal.GetActions().Count == 0)
            return true;

        if (!_foundAnimal.GetActions().Contains(_dogPlayingWithAnimalAction))
            return true;
        
        // Until the companion action heads the partner's queue, this animal walks to the partner
        // and the method returns false.
        if (_foundAnimal.GetActions()[0] != _dogPlayingWithAnimalAction)
        {
            animalBehaviour.GoToTarget(1f, true, _foundAnimal.transform, forceStopOnFinish: true, forceAnimation: true);
            return false;
        }

        _joyDelay -= Time.deltaTime;

        if (Animal == null)
            return true;

        if (Animal.AnimalInfo == null)
            return true;

        // Example: at 60 frames per second roughly 60 calls pass between boosts, because the delay
        // is reset to 1 second.
        if (_joyDelay <= 0)
        {
            Animal.AnimalInfo.InternalState.ModifyStatus(_joyAmount, 0f, AnimalNeedType.Fun);
            _joyDelay = 1f;
        }

        if (_dogPlayingWithAnimalAction == null)
            return true;

        switch (Animal.ActionIndex)
        {
            case 0:
                // On every call the partner follows this animal and is told to look at its centre.
                _foundAnimal.Behaviour.GoToTarget(1.3f, true, transform, true, true);
                _dogPlayingWithAnimalAction.LookAtTarget = LookingAtTarget.Always;
                _dogPlayingWithAnimalAction.TargetToLookAt = animalAi.AnimalInfo.CenterPoint;
                
                animalBehaviour.MakeMouthSoundRandomly(5, 14);
                _foundAnimal.Behaviour.MakeMouthSoundRandomly(5, 14);
                
                CancelInvoke(nameof(NextIndex));
                
                // Each arrival counts a step. 70% of arrivals draw a new point, and 30% move on to
                // step 1.
                if (animalBehaviour.GoToPoint(0.5f, true, _goToPoint, true))
                {
                    _actionCounter++;
                    
                    if (UnityEngine.Random.value < 0.7f)
                        _goToPoint = Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(Animal.gameObject.transform.position.y);
                    else
                    {
                        // The net effect is a single increment of ActionIndex.
                        Animal.ActionIndex = Animal.ActionIndex += 1;
                    }
                }
            break;
            case 1:
                animalBehaviour.MakeMouthSoundRandomly(5, 14);
                _foundAnimal.Behaviour.MakeMouthSoundRandomly(5, 14);
                
                // These nested checks progress across calls. This animal turns to the partner,
                // then the partner walks to a point one unit ahead of this animal's mouth, then
                // the partner turns back. Play starts only in a call where all three report done.
                if (animalBehaviour.RotateToTarget(_foundAnimal.transform))
                {
                    if (_foundAnimal.Behaviour.GoToPoint(0.5f, true, Animal.AnimalInfo.Mouth.position + Animal.transform.forward))
                    {
                        if (_foundAnimal.Behaviour.RotateToTarget(transform))
                        {
                            // Random.Range(0, 2) gives 0 or 1, and the partner gets the other
                            // value, so the two never share a variant. For example, 1 here gives
                            // the partner 0.
                            int index = UnityEngine.Random.Range(0, 2);
                            animalBehaviour.SetPlayWithAnimalAnimation(index);
                            _foundAnimal.Behaviour.SetPlayWithAnimalAnimation(index == 0 ? 1 : 0);

                            // Look-at is turned off on both sides while the play animation runs.
                            _dogPlayingWithAnimalAction.LookAtTarget = LookingAtTarget.Off;
                            LookAtTarget = LookingAtTarget.Off;
                            
                            // Playing layer 0 from normalized time 0 restarts the state on both
                            // animators, and step 2 then watches for that state to end.
                            animalBehaviour.Animation.Animator.Play("PlayWithKitty", 0, 0f);
                            _foundAnimal.Behaviour.Animation.Animator.Play("PlayWithKitty", 0, 0f);

                            Animal.ActionIndex = Animal.ActionIndex += 1;
                        }
                    }
                }
            break;
            
            case 2:
                animalBehaviour.MakeMouthSoundRandomly(5, 14);
                _foundAnimal.Behaviour.MakeMouthSoundRandomly(5, 14);

                // While step 2 runs, each call pushes the partner to 1.5 units in front of this
                // animal and keeps both animals turned to each other.
                _foundAnimal.Behaviour.ForceMoveToPoint(Animal.transform.position + Animal.transform.forward * 1.5f, 5);
                animalBehaviour.RotateToTarget(_foundAnimal.transform);
                _foundAnimal.Behaviour.RotateToTarget(transform);

                _dogPlayingWithAnimalAction.LookAtTarget = LookingAtTarget.Off;

                // The round ends only when neither base layer is in PlayWithKitty. The step is
                // then counted, look-at comes back on, and ActionIndex returns to 0. A new point
                // is drawn only if the location is set; otherwise the previous _goToPoint is kept.
                if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithKitty") == false)
                if (_foundAnimal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithKitty") == false)
                {
                    _actionCounter++;
                    
                    _dogPlayingWithAnimalAction.LookAtTarget = LookingAtTarget.Always;
                    LookAtTarget = LookingAtTarget.Always;
                
                    if (Animal.AnimalInfo.LocationChecker.Location != null)
                        _goToPoint = Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(Animal.gameObject.transform.position.y);
                    
                    Animal.ActionIndex = 0;
                }
            break;
        }
        return false;
    }

    private void NextIndex()
    {
        _actionCounter++;
        
        Animal.ActionIndex = 0;
    }

    public void FinishWithAction()
    {
        // Any running play animation on both animals is stopped before the partner is cleared.
        // Animal itself is left set here.
        if (Animal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithKitty"))
            Animal.Behaviour.Animation.Animator.SetTrigger("StopPlay");

        if (_foundAnimal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithKitty"))
            _foundAnimal.Behaviour.Animation.Animator.SetTrigger("StopPlay");
        
        _actionCounter = 0;
        _foundAnimal = null;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        
        // Fetches the component here when Start has not cached it. Both failure branches below
        // return with Animal already set but the session values not initialised.
        if (_dogPlayingWithAnimalAction == null)
            _dogPlayingWithAnimalAction = _kittyPlayingWithAnimalactionObject.GetComponent<IUsableByAnimal>();
        
        if (_dogPlayingWithAnimalAction == null)
        {
            Debug.LogError($"There is no {nameof(_dogPlayingWithAnimalAction)} in {typeof(PlayWithOtherKittyAction)}");
            return;
        }

        if (_foundAnimal == null)
        {
            Debug.LogError($"Kitty is trying to play with 'null' animal");
            return;
        }
            
        // The companion component gets this animal and this component first. Then the partner's
        // current interaction is stopped, and then the companion action is queued on the partner.
        _kittyPlayingWithAnimalactionObject.GetComponent<KittyPlayingWithMeAction>().SetAction(animalAi, this);
        
        _signalBus.Fire(new StopAnimalInteractionEvent
        {
            AnimalInfo = _foundAnimal.AnimalInfo
        });
                
        _signalBus.Fire(new AddAnimalActionEvent
        {
            AnimalInfo = _foundAnimal.AnimalInfo,
            Action = _dogPlayingWithAnimalAction
        });
                
        _goToPoint = animalAi.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(animalAi.gameObject.transform.position.y);
        // The integer Random.Range excludes 30, so sessions last 25 to 29 steps.
        _maxActions = UnityEngine.Random.Range(25, 30);
        _actionCounter = 0;
    }

    public void SetFoundAnimal(AnimalAI animalAi)
    {
        _foundAnimal = animalAi;
        TargetToLookAt = _foundAnimal.AnimalInfo.CenterPoint;
    }

    void Start()
    {
        _dogPlayingWithAnimalAction = _kittyPlayingWithAnimalactionObject.GetComponent<IUsableByAnimal>();
    }
}
