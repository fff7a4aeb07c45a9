/*
 * Holds an animal in a pose the player picks. OnStartAction disables the navigation agent, plays
 * the first state in _poseStates, and after 0.1 seconds opens the animal to player interaction.
 * DoActions never completes and BreakAction always ends, so the pose lasts until the action is
 * broken off. Meanwhile NextPose and PrevPose cycle the states, and FinishWithAction returns the
 * animator to the Moving state.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class PoseAction : MonoBehaviour, IUsableByAnimal
{
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    
    public bool UnableToUse { get; set; }
    
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    
    public bool IsImportant { get; set; }
    public bool NotInterruptible { get; set; } = true;
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }

    [SerializeField] private string[] _poseStates;

    private int _clipIndex;

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return false;
    }

    /// <summary>
    /// Wraps around: with three poses, index 2 becomes 3, which SetPose turns into 0.
    /// </summary>
    public void NextPose() => SetPose(_clipIndex + 1);

    public void PrevPose() => SetPose(_clipIndex - 1);
    
    public void SetPose(int id = 0)
    {
        if (Animal == null)
            return;
        
        if (_poseStates.Length == 0)
            return;
        
        // Any negative id goes to the last pose and any id past the end goes to the first, so
        // PrevPose from 0 lands on the last one.
        if (id < 0)
            id = _poseStates.Length - 1;

        if (id >= _poseStates.Length)
            id = 0;
        
        _clipIndex = id;
        // Plays on layer 0 from normalized time 0, so the clip restarts even if it is already
        // playing.
        Animal.Behaviour.Animation.Animator.Play(_poseStates[id], 0, 0f);
    }

    public void FinishWithAction()
    {
        CancelInvoke(nameof(SetUsableByPlayer));
        Animal.AnimalInfo.Interaction.CanBeUsedByPlayer(false);
        Animal.Behaviour.Animation.Animator.Play("Moving", 0, 0f);
        Animal = null;
        NotInterruptible = false;
    }

    public bool CanDoAction(AnimalAI animalAi) { return true; }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        
        animalAi.Behaviour.ToggleAgent(toggle: false);
        Invoke(nameof(SetUsableByPlayer), 0.1f);
        SetPose();
    }

    public bool IsPoseActionListEmpty() => _poseStates.Length == 0;

    private void SetUsableByPlayer()
    {
        Animal.AnimalInfo.Interaction.CanBeUsedByPlayer(true);
        NotInterruptible = false;
    }
}
