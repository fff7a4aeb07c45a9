/*
 * Base for animal actions that play one animation and then announce that the animal is ready for
 * medicine or a snack. PerformAction steps through animalAi.ActionIndex. It waits until no
 * animation plays and the animal has stopped moving toward the player, calls PlayAnimation, waits
 * until the animation is reported playing, fires the ready event, then waits for the animation to
 * end. OnStartAction must run first: it stores the animal, starts a 5 second countdown and blocks
 * player use, and FinishWithAction lifts that block.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;

public abstract class AnimationAction : MonoBehaviour, IUsableByAnimal
{
    #region Implementation of IUsableByAnimal
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool NotInterruptible { get; set; } = true;
    public bool CurrentlyUsed { get; set; }

    public AnimalAI Animal { get; set; }
    public bool IsImportant { get; set; } = true;
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    #endregion

    [Inject] protected readonly SignalBus _signalBus;
    [Inject] private readonly PlayerHandle _player;

    /// <summary>
    /// Seconds left before the sequence stops waiting. It is set to 5 in OnStartAction, counted
    /// down only in steps 0 and 1, and reset to 0 on finish.
    /// </summary>
    private float _timer;

    private void Timing()
    {
        // Subtracts only while positive, so the value goes negative only when the last frame
        // overshoots; for example, 0.01 minus a 0.02 s frame gives -0.01.
        if (_timer > 0) _timer -= Time.deltaTime;
    }

    /// <summary>
    /// Both interface entry points share one stepper, so breaking the action still walks it through
    /// its remaining steps.
    /// </summary>
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return PerformAction(animalBehaviour, animalAi);
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return PerformAction(animalBehaviour, animalAi);
    }

    private bool PerformAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Once the countdown has overshot zero, the method announces readiness at once and ends
        // the action, skipping any remaining steps.
        if (_timer < 0)
        {
            _signalBus.Fire(new AnimalReadyToGetMedicineOrSnackEvent()
            {
                AnimalInfo = Animal.AnimalInfo
            });

            return true;
        }
        
        switch (animalAi.ActionIndex)
        {
            // Step 0 waits for any earlier animation to end and for the animal to stop walking or
            // turning toward the player before it starts this one.
            case 0:
                Timing();

                if (AnimationIsPlaying(animalAi)) return false;
                if (Animal.Behaviour.IsAnimalMovingOrRotatingTo(_player.transform)) return false;
                
                PlayAnimation(animalAi);
                animalAi.ActionIndex++;

                break;
            
            // Step 1 waits until the animator reports the new animation as playing.
            case 1:
                Timing();
                
                if (AnimationIsPlaying(animalAi) == false) return false;
                
                animalAi.ActionIndex++;
                
                break;
            
            // Step 2 announces readiness while the animation is still running.
            case 2:
                _signalBus.Fire(new AnimalReadyToGetMedicineOrSnackEvent()
                {
                    AnimalInfo = Animal.AnimalInfo
                });
                
                animalAi.ActionIndex++;
                
                break;

            // Step 3 waits for the animation to end; on the next call, the default branch ends the
            // action.
            case 3:
                if (AnimationIsPlaying(animalAi)) return false;
                
                animalAi.ActionIndex++;
                
                break;

            default:

                return true;
        }
        
        return false;
    }

    public void FinishWithAction()
    {
        // Undoes the player lock set in OnStartAction, so Animal must still be set at this point.
        Animal.AnimalInfo.Interaction.CanBeUsedByPlayer(true);
        Animal = null;
        _timer = 0;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        if (animalAi.AnimalInfo.Interaction.AnimalState == AnimalState.VeryBusy) return false;
        if (AnimationIsPlaying(animalAi)) return false;

        return true;
    }

    public virtual void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;

        _timer = 5;
        
        Animal.AnimalInfo.Interaction.CanBeUsedByPlayer(false);
    }

    /// <summary>
    /// Subclasses override these two methods for their own animation. The base version reports
    /// true, so step 0 keeps waiting unless this method is overridden.
    /// </summary>
    protected virtual bool AnimationIsPlaying(AnimalAI animalAi)
    {
        return true;
    }

    protected virtual void PlayAnimation(AnimalAI animalAi)
    {

    }
}
