/*
 * Plays neighing on horses for a random time, then stops the animal moving. OnStartAction caches
 * the horse animation controller and draws the duration. DoActions ends at once when the animation
 * is not a horse controller; otherwise it plays a neigh and a mouth sound every frame until the
 * timer goes negative. Both the normal end and BreakAction aim GoToTarget at the animal's own
 * transform.
 */
using UnityEngine;

public class NeighAction : MonoBehaviour, IUsableByAnimal
{
    /// <summary>
    /// Neighing time range in seconds, x the minimum and y the maximum.
    /// </summary>
    [SerializeField] private Vector2 _neighThresholds;
    
    private float _timer;
    private HorseAnimationController _controller;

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
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        // The as cast gives null for any other animation controller, which DoActions treats as
        // finished.
        _controller = animalAi.Behaviour.Animation as HorseAnimationController;
        _timer = Random.Range(_neighThresholds.x, _neighThresholds.y);
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (_controller == null)
            return true;
        
        if (_timer >= 0f)
        {
            _timer -= Time.deltaTime;
            // Requested every frame while the timer runs, with 1 and 3 passed as the random sound
            // bounds.
            _controller.PlayRandomNeigh();
            animalBehaviour.MakeMouthSoundRandomly(1f, 3f);
            return false;
        }

        // Pointing GoToTarget at the animal's own transform keeps it where it stands after
        // neighing.
        animalBehaviour.GoToTarget(0f,
            false, animalBehaviour.transform,
            true, true,
            -1f);
        return true;
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        animalBehaviour.GoToTarget(0f,
            false, animalBehaviour.transform,
            true, true,
            -1f);
        return true;
    }

    public void FinishWithAction()
    {
    }
}
