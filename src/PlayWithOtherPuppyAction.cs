/*
 * Runs a play session between two puppies. CanDoAction picks the partner and stores it, which is
 * the precondition for OnStartAction. OnStartAction links the partner's companion action to this
 * component, stops the partner's interaction, queues the companion action on it through the signal
 * bus, and draws a first point and a session length of 25 to 29 steps. DoActions is then called
 * repeatedly and cycles through three steps held in Animal.ActionIndex: wandering with the partner
 * following, a face-to-face start of paired play animations, and holding the partner close until
 * both leave the play state. BreakAction and FinishWithAction trigger StopPlay on any animator
 * still in PlayWithDog.
 */
using System;
using UnityEngine;
using Zenject;

public class PlayWithOtherPuppyAction : MonoBehaviour, IUsableByAnimal
{
    [Inject] readonly SignalBus _signalBus;
    [Inject] readonly MyAnimalsDataBase _myAnimalsDataBase;
    [Inject] readonly AnimalSetting _animalSetting;
    
    [SerializeField] private GameObject _dogPlayingWithAnimalactionObject;
    [SerializeField] private float _joyAmount = 0.8f;
    /// <summary>
    /// Distance in front of this animal at which step 2 holds the partner.
    /// </summary>
    [SerializeField] private float _distToAnimal = 1.5f;
    
    private IUsableByAnimal _dogPlayingWithAnimalAction;
    private AnimalAI _foundAnimal;
    
    private Vector3 _goToPoint;

    private int _actionCounter;

    private int _maxActions;
    
    /// <summary>
    /// Seconds until the next Fun boost. Starting at 0 means the first running call boosts
    /// immediately.
    /// </summary>
    private float _joyDelay;

    private string[] _playAnimations = new[] {"PlayWithDog1", "PlayWithDog2"};

    public ImpatienceThreshold ImpatienceThreshold { get; set; }

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;

    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; }
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Always;
    
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // StopPlay is sent only to an animator whose base layer is in PlayWithDog. Both animals
        // are checked.
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog"))
            animalBehaviour.Animation.Animator.SetTrigger("StopPlay");

        if (_foundAnimal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog"))
            _foundAnimal.Behaviour.Animation.Animator.SetTrigger("StopPlay");
        
        return true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // A step is an arrival in step 0 or a finished round in step 2, and the session ends when
        // the count reaches _maxActions. Each guard returns true, and false means play continues.
        // Before OnStartAction, _maxActions is 0, so the first check ends the call.
        if (_actionCounter >= _maxActions)
            return true;
        
        if (_foundAnimal == null)
            return true;
        
        if (_foundAnimal.GetActions().Count == 0)
            return true;

        if (!_foundAnimal.GetActions().Contains(_dogPlayingWithAnimalAction))
            return true;
        
        // While the companion action is not yet first in the partner's queue, this animal walks to
        // the partner and waits.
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

        // The boost repeats roughly once per second. For example, at 60 frames per second about 60
        // calls pass between boosts.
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
                // Every call in step 0 has the partner follow this animal and look at its centre.
                _foundAnimal.Behaviour.GoToTarget(1.3f, true, transform, true, true);
                _dogPlayingWithAnimalAction.LookAtTarget = LookingAtTarget.Always;
                _dogPlayingWithAnimalAction.TargetToLookAt = animalAi.AnimalInfo.CenterPoint;
                
                animalBehaviour.MakeMouthSoundRandomly(5, 14);
                _foundAnimal.Behaviour.MakeMouthSoundRandomly(5, 14);
                
                CancelInvoke(nameof(NextIndex));
                
                // Each arrival counts one step. With 70% chance a new point is drawn; otherwise
                // the session advances to step 1.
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
                
                // The three nested checks progress across calls. This animal turns to the partner,
                // the partner walks to one unit ahead of this animal's mouth, and the partner
                // turns back. Play begins only in a call where all three report done.
                if (animalBehaviour.RotateToTarget(_foundAnimal.transform))
                {
                    if (_foundAnimal.Behaviour.GoToPoint(0.5f, true, Animal.AnimalInfo.Mouth.position + Animal.transform.forward))
                    {
                        if (_foundAnimal.Behaviour.RotateToTarget(transform))
                        {
                            // The partner gets the opposite of the 0 or 1 drawn here, so the two
                            // never use the same variant. A draw of 0 gives the partner 1.
                            int index = UnityEngine.Random.Range(0, 2);
                            animalBehaviour.SetPlayWithAnimalAnimation(index);
                            _foundAnimal.Behaviour.SetPlayWithAnimalAnimation(index == 0 ? 1 : 0);

                            _dogPlayingWithAnimalAction.LookAtTarget = LookingAtTarget.Off;
                            LookAtTarget = LookingAtTarget.Off;
                            
                            // Both animators restart PlayWithDog from normalized time 0 on the
                            // base layer, and step 2 waits for that state to end.
                            animalBehaviour.Animation.Animator.Play("PlayWithDog", 0, 0f);
                            _foundAnimal.Behaviour.Animation.Animator.Play("PlayWithDog", 0, 0f);

                            Animal.ActionIndex = Animal.ActionIndex += 1;
                        }
                    }
                }
            break;
            
            case 2:
                animalBehaviour.MakeMouthSoundRandomly(5, 14);
                _foundAnimal.Behaviour.MakeMouthSoundRandomly(5, 14);

                // On each call in step 2 the partner is pushed to _distToAnimal units in front of
                // this animal, with both facing each other and look-at off. The default 1.5 places
                // the partner 1.5 units along this animal's forward direction.
                _foundAnimal.Behaviour.ForceMoveToPoint(Animal.transform.position + Animal.transform.forward * _distToAnimal, 5);
                animalBehaviour.RotateToTarget(_foundAnimal.transform);
                _foundAnimal.Behaviour.RotateToTarget(transform);

                _dogPlayingWithAnimalAction.LookAtTarget = LookingAtTarget.Off;

                // The round is counted only once neither base layer is in PlayWithDog. Look-at is
                // then restored and the session returns to step 0. A new point is drawn only when
                // a location is set.
                if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog") == false)
                if (_foundAnimal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog") == false)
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
        // Any running play animation on both animals is stopped before the partner reference is
        // cleared. Animal stays set.
        if (Animal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog"))
            Animal.Behaviour.Animation.Animator.SetTrigger("StopPlay");

        if (_foundAnimal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog"))
            _foundAnimal.Behaviour.Animation.Animator.SetTrigger("StopPlay");
        
        _actionCounter = 0;
        _foundAnimal = null;
    }
    
    public bool CanDoAction(AnimalAI animalAi)
    {
        // Only puppies qualify. Any other AnimalAI fails the cast and is rejected.
        if ((animalAi as PuppyAI) == null)
            return false;

        // The comparison is strict, so a Fun of exactly 85 still passes while 85.5 is rejected.
        if (animalAi.AnimalInfo.InternalState.Fun > 85)
            return false;
        
        // Both this animal and the partner found below must reach _animalSetting.MinTrusting.
        if (animalAi.AnimalInfo.InternalState.GeneralStatusLevel < _animalSetting.MinTrusting)
            return false;
        
        if (animalAi.IsSick())
            return false;
        
        // The partner is looked up by this component type. Storing it through SetFoundAnimal is
        // what lets OnStartAction pass its null check.
        var foundAnimal = _myAnimalsDataBase.FindAnimalToPlayWith<PlayWithOtherPuppyAction>(animalAi.AnimalInfo);
        if (foundAnimal == null)
            return false;

        if (foundAnimal.InternalState.GeneralStatusLevel < _animalSetting.MinTrusting)
            return false;

        SetFoundAnimal(foundAnimal.AnimalAI);
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        
        // Fetches the component here when Start has not cached it. Both failure branches return
        // after Animal is set but before the session is initialised.
        if (_dogPlayingWithAnimalAction == null)
            _dogPlayingWithAnimalAction = _dogPlayingWithAnimalactionObject.GetComponent<IUsableByAnimal>();
        
        if (_dogPlayingWithAnimalAction == null)
        {
            Debug.LogError($"There is no {nameof(_dogPlayingWithAnimalAction)} in {typeof(PlayWithOtherPuppyAction)}");
            return;
        }

        if (_foundAnimal == null)
        {
            Debug.LogError($"Dog is trying to play with 'null' animal");
            return;
        }
            
        // The order here is: link the companion component to this animal and action, stop the
        // partner's current interaction, then queue the companion action on the partner.
        _dogPlayingWithAnimalactionObject.GetComponent<PuppyPlayingWithMeAction>().SetAction(animalAi, this);
        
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
        // With int bounds Random.Range excludes 30, giving 25 to 29 steps.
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
        _dogPlayingWithAnimalAction = _dogPlayingWithAnimalactionObject.GetComponent<IUsableByAnimal>();
    }
}
