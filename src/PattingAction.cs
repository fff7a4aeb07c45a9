/*
 * Runs a patting session whose course depends on trust. When GeneralStatusLevel is below
 * AnimalSetting.MinTrusting, OnStartAction plays a cry and picks a random point, and DoActions or
 * BreakAction finish once the animal has moved there. Otherwise the patting animation is enabled,
 * and cats are also flagged as petted and purr. 0.1 seconds later, SetUsableByPlayer lets the
 * player interact and clears NotInterruptible. FinishWithAction cancels that pending call and
 * undoes the animation, audio and player access.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class PattingAction : MonoBehaviour, IUsableByAnimal
{
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    /// <summary>
    /// Starts true so the session can't be interrupted in the 0.1 s before SetUsableByPlayer runs;
    /// that method or FinishWithAction clears it.
    /// </summary>
    public bool NotInterruptible { get; set; } = true;
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Randomly;
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; }

    [Inject] private AnimalSetting _animalSetting;
    [Zenject.Inject] private PlayerHandle _player;

    private Vector3 _randomPoint;
    
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalAi.AnimalInfo.InternalState.GeneralStatusLevel < _animalSetting.MinTrusting)
        {
            UnityEngine.AI.NavMeshPath path = new UnityEngine.AI.NavMeshPath();

            // A partial or invalid path means the animal can't fully reach the point, so the break
            // ends at once instead of walking.
            animalBehaviour.GetAgent().CalculatePath(_randomPoint, path);

            if (path.status == UnityEngine.AI.NavMeshPathStatus.PathPartial ||
                path.status == UnityEngine.AI.NavMeshPathStatus.PathInvalid)
                return true;
            
            if (animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, true, _randomPoint))
                return true;

            return false;
        }

        // For a trusting animal, the break ends once Behaviour.InTransition reports false.
        return !Animal.Behaviour.InTransition();
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        Interactable held = _player.HeldInteractable();

        // While the player holds a washing tool, the action keeps running.
        if (held != null && held.InteractableType == InteractableTypes.WashingTool)
            return false;

        if (animalAi.AnimalInfo.InternalState.GeneralStatusLevel < _animalSetting.MinTrusting)
        {
            if (animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, true, _randomPoint))
                return true;
        }

        // A trusting animal never finishes here; the session lasts until it is broken off.
        return false;
    }

    public void FinishWithAction()
    {
        // Cancelling first stops SetUsableByPlayer from running after Animal is cleared below,
        // where it would dereference null.
        CancelInvoke(nameof(SetUsableByPlayer));
        Animal.Behaviour.StopMouthAudio();
        Animal.Behaviour.Animation.PattingAnimationController.DisablePattingAnimation(this);
        Animal.AnimalInfo.Interaction.CanBeUsedByPlayer(false);
        Animal = null;
        NotInterruptible = false;
        CurrentlyUsed = false;
    }

    public bool CanDoAction(AnimalAI animalAi) { return true; }

    public void OnStartAction(AnimalAI animalAi)
    {
        if (animalAi == null) return;
        Animal = animalAi;
        
        if (animalAi.AnimalInfo.InternalState.GeneralStatusLevel < _animalSetting.MinTrusting)
        {
            _randomPoint = Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(Animal.gameObject.transform.position.y);
            animalAi.Behaviour.PlayCry();
            return;
        }
        
        if(animalAi.AnimalInfo.InternalState.GeneralStatusLevel >= _animalSetting.MinTrusting &&
           animalAi.AnimalInfo.Type == AnimalType.Cat)
        {
            Animal.GetComponent<CatAI>().IsBeingPetted = true;
            animalAi.Behaviour.PlayPurr();
        }
        
        Animal.Behaviour.Animation.PattingAnimationController.EnablePattingAnimation(this);
        Invoke(nameof(SetUsableByPlayer), 0.1f);
        CurrentlyUsed = true;
    }

    private void SetUsableByPlayer()
    {
        Animal.AnimalInfo.Interaction.CanBeUsedByPlayer(true);
        NotInterruptible = false;
    }
}
