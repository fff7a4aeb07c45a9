/*
 * Reacts to another horse launching at this one: start plays the launching reaction and picks a
 * random point in the current location. DoActions finishes only after the launch animation ends
 * and the animal has reached that point. The action is always allowed and breaks at once.
 */
using UnityEngine;

public class OtherHorseLaunchingAtMe : MonoBehaviour, IUsableByAnimal
{
    private HorseAnimationController _horseAnimationController;
    private Vector3 _randomPointToRunTo;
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
        // Direct cast, so only animals with a HorseAnimationController can start this action.
        _horseAnimationController = (HorseAnimationController)animalAi.Behaviour.Animation;
        _horseAnimationController.HorseLaunchingAtMe();
        // The animal's own height is passed when picking the point to run to.
        _randomPointToRunTo =
            animalAi.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(animalAi.transform.position.y);
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Short-circuit: GoToPoint is not called while the launch animation plays, so the run only
        // begins after it ends.
        return (!_horseAnimationController.IsLaunching()) && animalBehaviour.GoToPoint(1f,
            true, _randomPointToRunTo, true, 0f);
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return true;
    }

    public void FinishWithAction()
    {
    }
}
