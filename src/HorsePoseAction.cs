/*
 * Puts a horse into a fixed pose. It walks to within 0.45 units of _goToPoint, turns toward
 * _lookAtPoint, then forces the movement animation to 0 and disables its navigation agent.
 * DoActions never reports done, so the pose is held until the action is broken or finished, and
 * both of those turn the agent back on.
 */
using UnityEngine;
using Zenject;

public class HorsePoseAction : MonoBehaviour, IUsableByAnimal {
    [SerializeField] Transform _goToPoint;
    [SerializeField] Transform _lookAtPoint;
    
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    /// <summary>
    /// These defaults make the pose important and not interruptible unless they are changed from
    /// outside.
    /// </summary>
    public bool NotInterruptible { get; set; } = true;
    public bool IsImportant { get; set; } = true;
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }


    public bool CanDoAction(AnimalAI animalAi) {
        return true;
    }

    public void OnStartAction(AnimalAI animalAi) {
        Animal = animalAi;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        if (!animalBehaviour.GoToTarget(0.45f, false, _goToPoint, true, true)) {
            return false;
        }
        
        if (!animalBehaviour.RotateToTarget(_lookAtPoint, 0, 0)) {
            return false;
        }

        // These run on every tick after arrival and rotation, keeping the animation at 0 and the
        // agent off while posed.
        animalBehaviour.Animation.ForceMovementAnimation(0);
        animalAi.Behaviour.ToggleAgent(false);

        return false;
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        Animal.Behaviour.ToggleAgent(true);
        return true;
    }

    public void FinishWithAction() {
        Animal.Behaviour.ToggleAgent(true);
    }
}
