/*
 * Makes a horse run up to the player inside a horse run when its general status is high enough,
 * make a mouth sound on arrival and finish. The action is refused while it is already the current
 * action, when the horse's location object differs from the player's, when there is no location,
 * or when the status is below the minimum.
 */
using UnityEngine;
using Zenject;

public class RunUpToPlayerAction : MonoBehaviour, IUsableByAnimal
{
    /// <summary>
    /// Lowest general status accepted; 0.65 is refused at 0.7, while 0.7 passes.
    /// </summary>
    [SerializeField] private float _minimalGeneralState = 0.7f;
    [Inject] private PlayerHandle _player;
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
        // Never started again while it is already running (queued, it is asked again as it starts; AddAction and the
        // idle draw refuse a second one).
        if (animalAi.CurrentAction == this)
            return false;

        // Compares location objects, so both must share the same instance; two null locations pass
        // here and are refused by the next check.
        if (animalAi.AnimalInfo.LocationChecker.Location != _player.Info.LocationChecker.Location)
            return false;

        if (animalAi.AnimalInfo.LocationChecker.Location == null)
            return false;
        
        if (animalAi.AnimalInfo.LocationChecker.Location.ThisLocation != LocationType.HorseRun)
            return false;
        
        if (animalAi.AnimalInfo.InternalState.GeneralStatusLevel < _minimalGeneralState)
            return false;
        
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Called each frame with the player's transform, so the goal follows the player while they
        // move.
        if (!animalBehaviour.GoToTarget(3f
            , true, _player.transform,
            true,true,
            -1f))
            return false;
        
        // Only reached on the arrival frame, so at most one sound request per run.
        animalBehaviour.MakeMouthSoundRandomly(1f, 2f);

        return true;
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return true;
    }

    public void FinishWithAction()
    {
    }
}
