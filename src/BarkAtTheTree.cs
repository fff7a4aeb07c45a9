/*
 * Runs a bark-at-a-tree behaviour as a small per-frame state machine keyed on the animal's
 * ActionIndex. CanDoAction allows it only in the park scene when a park behaviour is bound, and it
 * stores the nearest tree position as a side effect. OnStartAction resets the step and draws a
 * random bark duration. DoActions then walks to the tree, turns to face it, barks until the timer
 * runs out, clears movement animation and reports completion, so CanDoAction has to run first to
 * refresh the tree position.
 */
using UnityEngine;
using Zenject;

public class BarkAtTheTree : MonoBehaviour, IUsableByAnimal
{
    /// <summary>
    /// Bark duration range in seconds, x the minimum and y the maximum; with (10, 15) the bark
    /// phase lasts somewhere between 10 and 15 seconds.
    /// </summary>
    [SerializeField] private Vector2 _boredAfter = new Vector2(10f, 15f);
    /// <summary>
    /// Optional injection, so this can be null in scenes that do not bind it; CanDoAction refuses
    /// the action then.
    /// </summary>
    [InjectOptional] private readonly ParkBehavior _parkBehavior;
    [Inject] private readonly CustomSceneManager _sceneManager;
    private Vector3 _treePosition = Vector3.zero;
    private float _timer;

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; }
    public bool IsImportant { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }

    public bool CanDoAction(AnimalAI animalAi)
    {
        if (_sceneManager.CurrentScene != SceneName.Park)
            return false;

        if (_parkBehavior == null)
            return false;
        
        // A true result commits this cached tree position, which every DoActions step reads.
        _treePosition = _parkBehavior.GetNearestTreePosition(animalAi.transform.position);
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        animalAi.ActionIndex = 0;
        _timer = Random.Range(_boredAfter.x, _boredAfter.y);
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        switch (animalAi.ActionIndex)
        {
            case 0:
                if (animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, true,
                        _treePosition, true, 0f))
                {
                    animalAi.ActionIndex++;
                }

                break;
            case 1:
                if (animalBehaviour.RotateToPoint(_treePosition, 0f))
                {
                    animalAi.ActionIndex++;
                }

                break;
            case 2:
                // The timer falls by frame time, so the bark animation and the mouth sound are
                // triggered on every frame while it is still non-negative.
                if (_timer >= 0f)
                {
                    // Direct cast, so this step requires the animal's animation to be a
                    // DogAnimationController.
                    var dogAnim = (DogAnimationController)animalBehaviour.Animation;
                    dogAnim.BarkAtATree();
                    animalBehaviour.MakeSingleMouthSound();
                    _timer -= Time.deltaTime;
                }
                else
                {
                    // Movement animation is zeroed before the final step so the animal does not
                    // keep a walking pose after barking.
                    animalBehaviour.Animation.ForceMovementAnimation(0f,0f);
                    animalAi.ActionIndex++;
                }
                break;
            case 3:
                // Reset here so a later run starts again from the approach step.
                animalAi.ActionIndex = 0;
                return true;
        }
        
        return false;
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Mirrors the normal ending, so an interrupted bark leaves neither a movement animation
        // nor a stale step index.
        animalBehaviour.Animation.ForceMovementAnimation(0f,0f);
        animalAi.ActionIndex = 0;
        return true;
    }

    public void FinishWithAction()
    {
    }
}
