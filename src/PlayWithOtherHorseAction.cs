/*
 * Drives one animal through a play session with a partner animal that SetFoundAnimal must set
 * first. OnStartAction links the partner's companion action to this component and fires events
 * that stop the partner's current interaction and queue that companion action on it. It then picks
 * a first walk target and a session length of 25 to 29 steps. After that, DoActions is called
 * repeatedly: it waits until the companion action heads the partner's queue, raises the Fun need
 * about once per second, and walks this animal between random points with the partner following.
 * FinishWithAction clears the session state.
 */
using System;
using UnityEngine;
using Zenject;

public class PlayWithOtherHorseAction : MonoBehaviour
{
    [Inject] readonly SignalBus _signalBus;
    
    [SerializeField] private GameObject _horsePlayingWithAnimalactionObject;
    [SerializeField] private float _joyAmount = 0.8f;
    
    private IUsableByAnimal _horsePlayingWithAnimalAction;
    private AnimalAI _foundAnimal;
    
    private Vector3 _goToPoint;

    private int _actionCounter;
    private int _maxActions;

    /// <summary>
    /// Seconds left until the next Fun boost. It starts at 0, so the first call that gets past the
    /// checks boosts at once.
    /// </summary>
    private float _joyDelay;
    
    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; }
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Always;

    private void Start()
    {
        _horsePlayingWithAnimalAction = _horsePlayingWithAnimalactionObject.GetComponent<IUsableByAnimal>();
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Each stop condition below returns true, and false is returned while the session goes on.
        // _maxActions stays 0 until OnStartAction sets it, so a call before that ends at once
        // because 0 >= 0.
        if (_actionCounter >= _maxActions)
            return true;
        
        if (_foundAnimal == null)
            return true;
        
        if (_foundAnimal.GetActions().Count == 0)
            return true;

        if (!_foundAnimal.GetActions().Contains(_horsePlayingWithAnimalAction))
            return true;
        
        // Until the companion action is first in the partner's queue, this animal only walks
        // toward the partner and waits.
        if (_foundAnimal.GetActions()[0] != _horsePlayingWithAnimalAction)
        {
            animalBehaviour.GoToTarget(1f, true, _foundAnimal.transform, forceStopOnFinish: true, forceAnimation: true);
            return false;
        }

        _joyDelay -= Time.deltaTime;

        if (Animal == null)
            return true;

        if (Animal.AnimalInfo == null)
            return true;

        // Example: at 60 frames per second each call subtracts about 0.0167, so a boost lands
        // roughly every 60 calls.
        if (_joyDelay <= 0)
        {
            Animal.AnimalInfo.InternalState.ModifyStatus(_joyAmount, 0f, AnimalNeedType.Fun);
            _joyDelay = 1f;
        }

        if (_horsePlayingWithAnimalAction == null)
            return true;

        switch (Animal.ActionIndex)
        {
            case 0:
                // On every call the partner keeps following this animal and is told to look at its
                // centre point.
                _foundAnimal.Behaviour.GoToTarget(1.3f, true, transform, true, true);
                _horsePlayingWithAnimalAction.LookAtTarget = LookingAtTarget.Always;
                _horsePlayingWithAnimalAction.TargetToLookAt = animalAi.AnimalInfo.CenterPoint;
                
                animalBehaviour.MakeMouthSoundRandomly(5, 14);
                _foundAnimal.Behaviour.MakeMouthSoundRandomly(5, 14);
                
                CancelInvoke(nameof(NextIndex));
                
                // Each arrival at _goToPoint counts one step. 70% of arrivals pick a fresh point,
                // and the other 30% move to index 1, which ends the session on the next call.
                if (animalBehaviour.GoToPoint(0.5f, true, _goToPoint, true))
                {
                    _actionCounter++;
                    
                    if (UnityEngine.Random.value < 0.7f)
                        _goToPoint = Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(Animal.gameObject.transform.position.y);
                    else
                    {
                        Animal.ActionIndex++;
                    }
                }
            break;
            case 1:
                animalBehaviour.MakeMouthSoundRandomly(5, 14);
                _foundAnimal.Behaviour.MakeMouthSoundRandomly(5, 14);
                return true;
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
        // Clearing _foundAnimal makes any later DoActions return true at its second check until a
        // new partner is set.
        _actionCounter = 0;
        _foundAnimal = null;
        Animal = null;
    }
    
    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        
        // Fetches the component here when Start has not cached it. Both failure branches below
        // return after Animal is set but before the session values are initialised.
        if (_horsePlayingWithAnimalAction == null)
            _horsePlayingWithAnimalAction = _horsePlayingWithAnimalactionObject.GetComponent<IUsableByAnimal>();
        
        if (_horsePlayingWithAnimalAction == null)
        {
            Debug.LogError($"There is no {nameof(_horsePlayingWithAnimalAction)} in {typeof(PlayWithOtherHorseAction)}");
            return;
        }

        if (_foundAnimal == null)
        {
            Debug.LogError($"Horse is trying to play with 'null' animal");
            return;
        }
            
        // The companion component is handed this animal and this component before the partner's
        // interaction is stopped and the companion action is queued on the partner.
        _horsePlayingWithAnimalactionObject.GetComponent<OtherHorsePlayingWithMeAction>().SetAction(animalAi, this);
        
        _signalBus.Fire(new StopAnimalInteractionEvent
        {
            AnimalInfo = _foundAnimal.AnimalInfo
        });
                
        _signalBus.Fire(new AddAnimalActionEvent
        {
            AnimalInfo = _foundAnimal.AnimalInfo,
            Action = _horsePlayingWithAnimalAction
        });
                
        _goToPoint = animalAi.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(animalAi.gameObject.transform.position.y);
        // With int bounds Random.Range excludes the upper value, so the session lasts 25 to 29
        // steps.
        _maxActions = UnityEngine.Random.Range(25, 30);
        _actionCounter = 0;
    }

    public void SetFoundAnimal(AnimalAI animalAi)
    {
        _foundAnimal = animalAi;
        TargetToLookAt = _foundAnimal.AnimalInfo.CenterPoint;
    }
}
