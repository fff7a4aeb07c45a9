/*
 * Sends a dog or puppy to sniff a nearby park object through a five-step state machine kept in
 * animalAi.ActionIndex: walk to the object, turn toward it, trigger the sniff animation, wait for
 * it to end, then finish. CanDoAction must run first, because it stores the target position that
 * DoActions relies on. BreakAction ends at once and FinishWithAction does nothing, so a broken
 * sniff leaves ActionIndex where it was until the next OnStartAction resets it.
 */
using System;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

/// <summary>
/// Action that walks a dog or a puppy to the nearest park object and plays a sniff; only
/// usable in the park scene with a ParkBehavior bound.
/// </summary>
public class SniffObject : MonoBehaviour, IUsableByAnimal
{
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    
    [SerializeField] private float _maxDistanceToObject = 6f;
    
    [InjectOptional] private readonly ParkBehavior _parkBehavior;
    [Inject] private readonly CustomSceneManager _sceneManager;
    
    /// <summary>
    /// CanDoAction writes this as a side effect, so it holds the last nearest object found even
    /// when the check then fails.
    /// </summary>
    private Vector3 _objectToSmellPosition = Vector3.zero;
    
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; }
    public bool IsImportant { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    private bool _runTowards;

    public bool CanDoAction(AnimalAI animalAi)
    {
        if (_sceneManager.CurrentScene != SceneName.Park)
            return false;

        if (_parkBehavior == null)
            return false;

        _objectToSmellPosition = _parkBehavior.GetNearestObjectToPeeOnPosition(animalAi.transform.position);

        // With the default of 6, objects 6 units away or farther are out of range.
        if (Vector3.Distance(_objectToSmellPosition, animalAi.transform.position) >= _maxDistanceToObject)
            return false;
        
        // Only dogs and puppies may sniff; case 2 casts the animation controller to
        // DogAnimationController.
        if (!(animalAi.AnimalInfo.Type == AnimalType.Dog || animalAi.AnimalInfo.Type == AnimalType.Puppy))
            return false;

        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        // A coin flip sets the second GoToPoint argument, true half the time.
        _runTowards = Random.value >= 0.5f;
        animalAi.ActionIndex = 0;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        switch (animalAi.ActionIndex)
        {
            case 0:
                if (animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, _runTowards, _objectToSmellPosition))
                    animalAi.ActionIndex++;
                break;

            case 1:
                if (animalBehaviour.RotateToPoint(_objectToSmellPosition))
                    animalAi.ActionIndex++;
                break;

            case 2:
                ((DogAnimationController) animalBehaviour.Animation).Sniff();
                animalAi.ActionIndex++;
                break;
            
            case 3:
                // Stays on this step while the animator is in Sniff or transitioning on layer 0;
                // the first call after leaving both advances.
                if (animalBehaviour.Animation.IsInState("Sniff") || 
                    animalBehaviour.Animation.Animator.IsInTransition(0))
                    return false;
                
                animalAi.ActionIndex++;
                break;

            case 4:
                // Resets the index before reporting completion, so the AnimalAI starts at step 0
                // when reused.
                animalAi.ActionIndex = 0;
                return true;
        }

        return false;
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) { return true; }

    public void FinishWithAction() {  }
}
