/*
 * Pairs two puppies for a shared sniffing animation. CanDoAction checks that the caller is a
 * healthy puppy with fun at most 85 and enough trust, then finds and stores a partner.
 * OnStartAction stops the partner's interaction and queues on it a companion action taken from a
 * linked object. DoActions waits until that companion action is first in the partner's queue,
 * brings the two animals together, starts SniffDog on both, and ends when neither animator is
 * still in SniffDog. BreakAction and FinishWithAction send StopPlay to whichever animator is still
 * in SniffDog.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class SniffOtherPuppyAction : MonoBehaviour, IUsableByAnimal
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly MyAnimalsDataBase _myAnimalsDataBase;
    [Inject] private readonly AnimalSetting _animalSetting;

    [SerializeField] private GameObject _dogSniffingWithAnimalactionObject;
    /// <summary>
    /// The companion action that the partner runs, read from the linked object; the lookup is
    /// retried in OnStartAction if Start has not yet run.
    /// </summary>
    private IUsableByAnimal _dogSniffingWithAnimalAction;
    private AnimalAI _foundAnimal;
    private Vector3 _goToPoint;
    
    private int _actionCounter;
    /// <summary>
    /// Set in OnStartAction to a value from 25 to 29; DoActions ends at once when _actionCounter
    /// reaches it.
    /// </summary>
    private int _maxActions;
    
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool NotInterruptible { get; set; } = false;
    public bool CurrentlyUsed { get; set; }
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Always;
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; } = false;

    private void Start()
    {
        _dogSniffingWithAnimalAction = _dogSniffingWithAnimalactionObject.GetComponent<IUsableByAnimal>();
    }

    /// <summary>
    /// Ends at once, first stopping the sniff on each animal whose animator is still in SniffDog.
    /// </summary>
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalBehaviour.Animation.Animator.
            GetCurrentAnimatorStateInfo(0).IsName("SniffDog"))
        {
            animalBehaviour.Animation.Animator.SetTrigger("StopPlay");
        }

        if (_foundAnimal.Behaviour.Animation.Animator.
            GetCurrentAnimatorStateInfo(0).IsName("SniffDog"))
        {
            _foundAnimal.Behaviour.Animation.Animator.SetTrigger("StopPlay");
        }
        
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

        // If the partner no longer has the companion action queued, for example because it was
        // removed or finished, this action ends too.
        if (_foundAnimal.GetActions().Count == 0)
        {
            return true;
        }
        
        if (_foundAnimal.GetActions().Contains(_dogSniffingWithAnimalAction) == false)
        {
            return true;
        }

        // While the companion action waits behind other actions in the partner's queue, this
        // animal walks toward the partner and the action keeps running.
        if (_foundAnimal.GetActions()[0] != _dogSniffingWithAnimalAction)
        {
            animalBehaviour.GoToTarget(1, true,_foundAnimal.transform, true, true);
            return false;
        }

        if (Animal == null)
        {
            return true;
        }

        if (Animal.AnimalInfo == null)
        {
            return true;
        }

        if (_dogSniffingWithAnimalAction == null) return true;

        // Runs every frame before the step logic, moving this animal toward this action object's
        // position.
        animalBehaviour.GoToPoint(0.5f, false, transform.position, true);

        switch (Animal.ActionIndex)
        {
            case 0:
                // All three calls must report done in the same frame: the partner has reached half
                // a forward unit in front of this animal's mouth, the partner faces this object,
                // and this animal faces the partner. With short-circuiting, the later calls run
                // only once the earlier ones return true.
                if (_foundAnimal.Behaviour.GoToPoint(0.1f, false,
                    Animal.AnimalInfo.Mouth.position + Animal.transform.forward / 2f, true) &&
                    _foundAnimal.Behaviour.RotateToTarget(transform) &&
                    animalBehaviour.RotateToTarget(_foundAnimal.transform))
                {
                    // Yields 0 or 1, and the partner gets the other value, so the two animals
                    // always play different variants.
                    int random = Random.Range(0, 2);

                    animalBehaviour.SetPlayWithAnimalAnimation(random);
                    
                    int animal2Rand = random == 0 ? 1 : 0;
                    
                    _foundAnimal.Behaviour.SetPlayWithAnimalAnimation(animal2Rand);
                    
                    _dogSniffingWithAnimalAction.LookAtTarget = LookingAtTarget.Off;
                    this.LookAtTarget = LookingAtTarget.Off;

                    // Both animators restart SniffDog from time 0 on layer 0, so the two clips
                    // start together.
                    animalBehaviour.Animation.Animator.Play("SniffDog", 0, 0f);
                    _foundAnimal.Behaviour.Animation.Animator.Play("SniffDog", 0, 0f);
                
                    Animal.ActionIndex++;
                }
                break;

            case 1:
                _foundAnimal.Behaviour.RotateToTarget(transform);
                _dogSniffingWithAnimalAction.LookAtTarget = LookingAtTarget.Off;

                // Step 1 ends the action only once both animators have left SniffDog.
                if (animalBehaviour.Animation.Animator.
                        GetCurrentAnimatorStateInfo(0).IsName("SniffDog") ||
                    _foundAnimal.Behaviour.Animation.Animator.
                        GetCurrentAnimatorStateInfo(0).IsName("SniffDog"))
                {
                    return false;
                }
                
                return true;
        }

        return false;
    }

    public void FinishWithAction()
    {
        if (Animal != null)
        {
            if (Animal.Behaviour.Animation.Animator.
                GetCurrentAnimatorStateInfo(0).IsName("SniffDog"))
            {
                Animal.Behaviour.Animation.Animator.SetTrigger("StopPlay");
            }
        }

        if (_foundAnimal != null)
        {
            if (_foundAnimal.Behaviour.Animation.Animator.
                GetCurrentAnimatorStateInfo(0).IsName("SniffDog"))
            {
                _foundAnimal.Behaviour.Animation.Animator.SetTrigger("StopPlay");
            }
        }
        
        // Clears the pairing state so a later CanDoAction can choose a new partner.
        _actionCounter = 0;
        _foundAnimal = null;
        Animal = null;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        if (animalAi as PuppyAI == null)
        {
            return false;
        }
        
        // Fun above 85 means the puppy has no need to play.
        if (animalAi.AnimalInfo.InternalState.Fun > 85)
        {
            return false;
        }

        if (animalAi.AnimalInfo.InternalState.GeneralStatusLevel < _animalSetting.MinTrusting)
        {
            return false;
        }
        
        if (animalAi.IsSick())
        {
            return false;
        }

        AnimalInfo animalToPlayWithPuppy = _myAnimalsDataBase.FindAnimalToPlayWith<PlayWithOtherPuppyAction>(animalAi.AnimalInfo);
        
        if (animalToPlayWithPuppy == null)
        {
            return false;
        }
        
        if (animalToPlayWithPuppy.InternalState.GeneralStatusLevel < _animalSetting.MinTrusting)
        {
            return false;
        }
        
        // A successful check also stores the partner, so CanDoAction must run before
        // OnStartAction.
        SetFoundAnimal(animalToPlayWithPuppy.AnimalAI);

        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;

        if (_dogSniffingWithAnimalAction == null)
        {
            _dogSniffingWithAnimalAction = _dogSniffingWithAnimalactionObject.GetComponent<IUsableByAnimal>();
        }

        // When this lookup fails, or no partner is stored, the method returns with Animal set but
        // without telling any partner.
        if (_dogSniffingWithAnimalAction == null)
        {
            Debug.LogError("There is no _dogSniffingWithAnimalAction in " + typeof(SniffOtherPuppyAction));
            return;
        }
        
        if (_foundAnimal == null)
        {
            Debug.LogError("Dog is trying to sniff with 'null' animal");
            return;
        }
            
        // Tells the companion action which animal and action it is paired with before that action
        // is queued on the partner.
        _dogSniffingWithAnimalactionObject.GetComponent<OtherPuppySniffMeAction>().SetAction(animalAi, this);

        // Stops the partner's current interaction before queueing the companion action on it.
        _signalBus.Fire(new StopAnimalInteractionEvent(){AnimalInfo = _foundAnimal.AnimalInfo});
        
        _signalBus.Fire(new AddAnimalActionEvent()
        {
            AnimalInfo = _foundAnimal.AnimalInfo,
            Action = _dogSniffingWithAnimalAction
        });
        
        _goToPoint = animalAi.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(animalAi.gameObject.transform.position.y);

        _maxActions = Random.Range(25, 30);
        _actionCounter = 0;
    }

    public void SetFoundAnimal(AnimalAI animalAi)
    {
        _foundAnimal = animalAi;
        // The look target is the partner's centre point.
        TargetToLookAt = _foundAnimal.AnimalInfo.CenterPoint;
    }
}
