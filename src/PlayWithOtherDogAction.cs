/*
 * Runs a play session between two dogs of the same type. CanDoAction checks trust, fun and health
 * and stores the nearest free partner. OnStartAction then gives that partner the reaction action
 * found on _dogPlayingWithAnimalactionObject. DoActions rewards fun once per second and moves
 * Animal.ActionIndex through roaming, lining up and a paired PlayWithDog animation, then back to
 * roaming. The session ends when _actionCounter reaches its random limit or the partner stops
 * reacting.
 */
using UnityEngine;
using Zenject;

public class PlayWithOtherDogAction : MonoBehaviour, IUsableByAnimal
{    
    [Inject]
    private SignalBus _signalBus;
    
    [Inject]
    private AnimalSetting _animalSetting;
    
    [Inject]
    private MyAnimalsDataBase _animalDatabase;
    private string[] _playAnimations = {"PlayWithDog1", "PlayWithDog2"};
    [SerializeField]
    private GameObject _dogPlayingWithAnimalactionObject;
    /// <summary>
    /// The reaction component is resolved in Start, and again in OnStartAction if still null.
    /// DoActions uses it to steer the partner's look target and to test whether the partner is
    /// still reacting.
    /// </summary>
    private IUsableByAnimal _dogPlayingWithAnimalAction;
    private AnimalAI _foundAnimal;
    private Vector3 _goToPoint;
    /// <summary>
    /// Counts both arrivals at roaming points and finished play rounds, and is compared against
    /// _maxActions.
    /// </summary>
    private int _actionCounter;
    private int _maxActions;
    /// <summary>
    /// Seconds left until the next fun reward, reset to 1 after each reward.
    /// </summary>
    private float _joyDelay;
    [SerializeField]
    private float _joyAmount = 0.8f;

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;

    public ImpatienceThreshold ImpatienceThreshold { get; set; }

    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Always;

    public bool UnableToUse { get; set; }
    
    public AnimalAI Animal { get; set; }
    
    public bool NotInterruptible { get; set; }
    
    public bool CurrentlyUsed { get; set; }
    
    public Transform TargetToLookAt { get; set;}
    
    public bool IsImportant { get; set;}

    private void Start()
    {
        _dogPlayingWithAnimalAction = _dogPlayingWithAnimalactionObject.GetComponent<IUsableByAnimal>();
    }
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog"))
        { animalBehaviour.Animation.Animator.SetTrigger("StopPlay");}
        // This requires _foundAnimal to be set. Each animator gets StopPlay only if it is in
        // PlayWithDog.
        if (_foundAnimal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog"))
        { _foundAnimal.Behaviour.Animation.Animator.SetTrigger("StopPlay");}
        
        return true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (_actionCounter >= _maxActions)
        {
            return true;
        }

        if (_foundAnimal == null)
        {
            return true;
        }

        if (_foundAnimal.GetActions().Count == 0)
        {
            return true;
        }

        // If found dog has not started the dogPlayingWithAnimal action yet.
        if (!_foundAnimal.GetActions().Contains(_dogPlayingWithAnimalAction))
        {
            return true;
        }

        // If found dog is not the first possible action anymore. New action has started to check
        if (_foundAnimal.GetActions()[0] != _dogPlayingWithAnimalAction)
        {
            // While the reaction is queued behind another action, this dog keeps closing in on the
            // partner and the session stays open.
            animalBehaviour.GoToTarget(1f, true, _foundAnimal.transform, true);
            return false;
        }

        // The delay runs down only while the partner is actively reacting. Each time it reaches
        // zero, _joyAmount is added to Fun, so with 0.8 that is about 0.8 Fun per second.
        _joyDelay -= Time.deltaTime;

        if (Animal == null)
        {
            return true;
        }

        if (Animal.AnimalInfo == null)
        {
            return true;
        }
        if (_joyDelay <= 0)
        {
            Animal.AnimalInfo.InternalState.ModifyStatus(_joyAmount, 0, AnimalNeedType.Fun);
            _joyDelay = 1;
        }

        if (_dogPlayingWithAnimalAction == null)
        {
            return true;
        }

        // Animal.ActionIndex is stored on the animal, not here, and selects the phase: 0 roams, 1
        // lines up, 2 plays.
        switch (Animal.ActionIndex)
        {
            case 0:
                  _foundAnimal.Behaviour.GoToTarget(1.3f, true, transform, true, true);
                _dogPlayingWithAnimalAction.LookAtTarget = LookingAtTarget.Always;
                _dogPlayingWithAnimalAction.TargetToLookAt = animalAi.AnimalInfo.CenterPoint;

                animalBehaviour.MakeMouthSoundRandomly();
                _foundAnimal.Behaviour.MakeMouthSoundRandomly();

                CancelInvoke(nameof(NextIndex));

                // Each arrival at _goToPoint adds to the counter. Random.value is below 0.7 about
                // 70 percent of the time, which picks a new roaming point; otherwise the next
                // phase lines the dogs up.
                if (animalBehaviour.GoToPoint(0.5f, true, _goToPoint, true, 0f))
                {
                    _actionCounter++;

                    if (Random.value < 0.7f)
                    {
                        _goToPoint = Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(Animal.gameObject.transform.position.y);
                    }
                    else
                    {
                        Animal.ActionIndex += 1;
                    }
                }
                break;
            
            // JUMP INTO MODE
            case 1:
                animalBehaviour.MakeMouthSoundRandomly();
                _foundAnimal.Behaviour.MakeMouthSoundRandomly();
                // The checks nest, so each frame this dog first turns to the partner, then the
                // partner walks to one unit ahead of this dog's mouth, then the partner turns
                // back. Play starts only when all three report true.
                if(animalBehaviour.RotateToTarget(_foundAnimal.transform))
                {
                    if (_foundAnimal.Behaviour.GoToPoint(0.5f, true, Animal.AnimalInfo.Mouth.position + Animal.transform.forward))
                    {
                        if(_foundAnimal.Behaviour.RotateToTarget(transform))
                        {
                            // The dogs get opposite animation indices: myIndex 0 gives the partner
                            // 1, and 1 gives 0.
                            var myIndex = Random.Range(0, 2);
                            animalBehaviour.SetPlayWithAnimalAnimation(myIndex);
                            _foundAnimal.Behaviour.SetPlayWithAnimalAnimation(myIndex == 0 ? 1 : 0);
                            
                            _dogPlayingWithAnimalAction.LookAtTarget = LookingAtTarget.Off;
                            // Look-at is switched off for both, and both animators restart
                            // PlayWithDog on layer 0 from its start, so the pair begins in step.
                            LookAtTarget = LookingAtTarget.Off;

                            animalBehaviour.Animation.Animator.Play("PlayWithDog", 0, 0);
                            _foundAnimal.Behaviour.Animation.Animator.Play("PlayWithDog", 0, 0);

                            Animal.ActionIndex += 1;
                        }
                    }
                }

                break;
            
            // PLAY WITH PARTNER
            case 2:
                animalBehaviour.MakeMouthSoundRandomly();
                _foundAnimal.Behaviour.MakeMouthSoundRandomly();
                // Every frame the partner is forced to a point 1.5 units in front of this dog, and
                // both keep facing each other.
                _foundAnimal.Behaviour.ForceMoveToPoint(Animal.transform.position +
                                         Animal.transform.forward * 1.5f, 5f);

                animalBehaviour.RotateToTarget(_foundAnimal.transform);
                _foundAnimal.Behaviour.RotateToTarget(transform);
            
                _dogPlayingWithAnimalAction.LookAtTarget = LookingAtTarget.Off;
                
                // A round ends only when neither animator is in PlayWithDog. It then counts toward
                // the limit, look-at returns, and a new roaming point is picked if the location is
                // known before going back to phase 0.
                if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog"))
                {
                    if (!_foundAnimal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog"))
                    {
                        _actionCounter++;
                        _dogPlayingWithAnimalAction.LookAtTarget = LookingAtTarget.Always;
                        LookAtTarget = LookingAtTarget.Always;
                        
                        if (Animal.AnimalInfo.LocationChecker.Location != null)
                        {
                            _goToPoint = Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(Animal.gameObject.transform.position.y);
                        }
                        Animal.ActionIndex = 0;
                    }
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
        // Each animator gets StopPlay only if it is still in PlayWithDog; the counter, partner and
        // animal are then cleared.
        if (Animal != null)
        {
            if (Animal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog"))
                Animal.Behaviour.Animation.Animator.SetTrigger("StopPlay");
        }

        if (_foundAnimal != null)
        {
            if (_foundAnimal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog"))
                _foundAnimal.Behaviour.Animation.Animator.SetTrigger("StopPlay");
        }

        _actionCounter = 0;
        _foundAnimal = null;
        Animal = null;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        // The animal needs a general status of at least MinTrusting, Fun of 85 or less, and no
        // sickness. The chosen partner must also reach MinTrusting.
        if (animalAi.AnimalInfo.InternalState.GeneralStatusLevel < _animalSetting.MinTrusting)
        {
            return false;
        }

        if (animalAi.AnimalInfo.InternalState.Fun > 85)
        {
            return false;
        }

        if (animalAi.IsSick())
        {
            return false;
        }

        var animalInfo = FindAnimalToPlayWith(animalAi.AnimalInfo);

        if (animalInfo == null)
        {
            return false;
        }

        if (animalInfo.InternalState.GeneralStatusLevel < _animalSetting.MinTrusting)
        {
            return false;
        }

        // OnStartAction and DoActions rely on the partner stored here, so CanDoAction must run
        // before the action starts.
        SetFoundAnimal(animalInfo.AnimalAI);

        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;

        if (_dogPlayingWithAnimalAction == null)
        {
            _dogPlayingWithAnimalAction = _dogPlayingWithAnimalactionObject.GetComponent<IUsableByAnimal>();
        }

        if (_dogPlayingWithAnimalAction == null)
        {
            Debug.LogError($"There is no {nameof(_dogPlayingWithAnimalAction)} in {typeof(PlayWithOtherDogAction)}");
            return;
        }

        if (_foundAnimal == null)
        {
            Debug.LogError("Dog is trying to play with 'null' animal");
            return;
        }

        // The partner's DogPlayingWithMeAction is told which animal and action drive it. The
        // partner's current interaction is then stopped, and after that the reaction is added to
        // its actions through the signal bus.
        _dogPlayingWithAnimalactionObject.GetComponent<DogPlayingWithMeAction>().SetAction(animalAi, this);
        _signalBus.Fire(new StopAnimalInteractionEvent {AnimalInfo = _foundAnimal.AnimalInfo});
        _signalBus.Fire(new AddAnimalActionEvent {AnimalInfo = _foundAnimal.AnimalInfo, Action = _dogPlayingWithAnimalAction});
        _goToPoint = animalAi.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(animalAi.gameObject.transform.position.y);

        // Random.Range on ints excludes its upper bound, so the limit is 25 to 29 counted steps.
        _maxActions = Random.Range(25, 30);
        _actionCounter = 0;
    }

    public void SetFoundAnimal(AnimalAI animalAi)
    {
        _foundAnimal = animalAi;
        TargetToLookAt = _foundAnimal.AnimalInfo.CenterPoint;
    }

    private AnimalInfo FindAnimalToPlayWith(AnimalInfo animalInfo)
    {
        AnimalInfo foundAnimalInfo = null;

        float closestDistance = Mathf.Infinity;

        // A candidate is skipped if its AI is off, it is sick, it is this animal, its Type
        // differs, or it is in a different location or location object.
        foreach (var adoptedAnimalInfo in _animalDatabase.GetAnimals())
        {
            if (!adoptedAnimalInfo.AnimalInfo.AnimalAI.AiEnabled)
            {
                continue;
            }

            if (adoptedAnimalInfo.AnimalInfo.AnimalAI.IsSick())
            {
                continue;
            }

            if (adoptedAnimalInfo.AnimalInfo == animalInfo)
            {
                continue;
            }

            if (adoptedAnimalInfo.AnimalInfo.Type != animalInfo.Type)
            {
                continue;
            }

            if (adoptedAnimalInfo.AnimalInfo.LocationChecker.CurrentLocation !=
                animalInfo.LocationChecker.CurrentLocation)
            {
                continue;
            }

            if (adoptedAnimalInfo.AnimalInfo.LocationChecker.ObjectOfLocation !=
                animalInfo.LocationChecker.ObjectOfLocation)
            {
                continue;
            }

            var isBusy = false;

            // A candidate is busy if any of its actions is exactly a PlayWithOtherDogAction or a
            // DogPlayingWithMeAction. The GetType equality check ignores subclasses.
            foreach (var playingDogActionAction in adoptedAnimalInfo.AnimalInfo.AnimalAI.GetActions())
            {
                if (playingDogActionAction.GetType() == typeof(PlayWithOtherDogAction))
                {
                    isBusy = true;
                }

                if (playingDogActionAction.GetType() == typeof(DogPlayingWithMeAction))
                {
                    isBusy = true;
                }
            }

            if (isBusy)
            {
                continue;
            }

            // Squared distance orders candidates the same way as distance, without a square root.
            // Because the comparison is strict, the first of equally close candidates wins, and
            // null is returned when no candidate qualifies.
            var distance = (adoptedAnimalInfo.AnimalInfo.gameObject.transform.position - animalInfo.gameObject.transform.position)
                .sqrMagnitude;

            if (distance >= closestDistance)
            {
                continue;
            }

            closestDistance = distance;
            foundAnimalInfo = adoptedAnimalInfo.AnimalInfo;
        }

        return foundAnimalInfo;
    }
}
