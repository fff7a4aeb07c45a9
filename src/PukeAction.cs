/*
 * Plays a puke. The first DoActions or BreakAction call starts the puking behaviour, and each call
 * advances a timer. After _maxPukingTime seconds a puke object is created and returning true ends
 * the action; both paths behave the same. The timer stands still while the animal is on a station,
 * and FinishWithAction resets the animal, the timer and the _puking flag.
 */
using DG.Tweening;
using UnityEngine;

public class PukeAction : MonoBehaviour, IUsableByAnimal
{
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; } = true;
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    
    public bool IsImportant { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    
    private float _maxPukingTime = 2f;
    private float _timer;
    private bool _puking;

    public bool CanDoAction(AnimalAI animalAi) { return true; }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        _timer = 0f;
    }

    private void Puking()
    {
        // Unity's bool conversion also treats a destroyed Animal as absent, in which case the
        // station check is skipped and timing goes on.
        if ((bool)Animal && Animal.AnimalInfo.Interaction.IsOnSomeStation)
            return;
        
        _timer += Time.deltaTime;
    }
    
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        Puking();
        
        if (!_puking)
        {
            animalAi.Behaviour.StartPuking();
            // Limits StartPuking to one call per action until FinishWithAction clears the flag.
            _puking = true;
        }
        
        if (_timer >= _maxPukingTime)
        {
            animalAi.Behaviour.CreatePuke();
            
            return true;
        }

        return false;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        Puking();
        
        if (!_puking)
        {
            animalAi.Behaviour.StartPuking();
            _puking = true;
        }
        
        if (_timer >= _maxPukingTime)
        {
            animalAi.Behaviour.CreatePuke();
            return true;
        }

        return false;
    }

    public void FinishWithAction()
    {
        Animal = null;
        _timer = 0f;
        _puking = false;
    }
}
