/*
 * Holds an animal raised while the player handles it, logging each step. OnStartAction stops
 * fleeing, resets the movement animation and turns the agent off. It also starts a coroutine that,
 * one frame later, lets the player use the animal and makes the action interruptible. DoActions
 * keeps the raise animation set to Raising and ends once Raising is false. FinishWithAction
 * restores movement, zeroes impatience, blocks player use, and re-enables agent and AI unless
 * DoNotEnableAgent is set, then resets that flag and NotInterruptible for the next run.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class RaiseAction : MonoBehaviour, IUsableByAnimal
{
    [Inject] private readonly Logger _logger;
    /// <summary>
    /// When true, FinishWithAction leaves agent and AI off; each finish clears it, so it applies to
    /// one run only.
    /// </summary>
    public bool DoNotEnableAgent = false;
    /// <summary>
    /// Public so other code can lower the animal; DoActions ends on the first call after this
    /// becomes false.
    /// </summary>
    public bool Raising = true;
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    /// <summary>
    /// Starts true so the raise cannot be interrupted until the coroutine has made the animal
    /// usable by the player.
    /// </summary>
    public bool NotInterruptible { get; set; } = true;
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Randomly;
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        var message = "Break Raise Action";
        if ( animalAi != null && animalAi.AnimalInfo != null )
        {
            message += $" from animal \"{animalAi.AnimalInfo.Type}\" named \"{animalAi.AnimalInfo.Name}\".";
        }
        _logger.Log( LogType.Log, "Raise Action", this, message );
        // Lowers the animal and resets the movement animation; the break always completes in this
        // single call.
        animalBehaviour.RaiseAnimation( false );
        animalAi.Behaviour.Animation.ForceMovementAnimation( 0, 0 );
        return true;
    }

    public bool DoActions( AnimalBehaviourController animalBehaviour, AnimalAI animalAi )
    {
        animalBehaviour.RaiseAnimation( Raising );
        // Returning the negation ends the action in the same call that requests lowering.
        return !Raising;
    }

    public void FinishWithAction()
    {
        var message = "Finish Raise Action";
        if ( Animal != null && Animal.AnimalInfo != null )
        {
            message += $" from animal \"{Animal.AnimalInfo.Type}\" named \"{Animal.AnimalInfo.Name}\".";
        }
        _logger.Log( LogType.Log, "Raise Action", this, message );
        // Animal must have been bound by OnStartAction; the null check above guards only the log
        // text.
        Animal.Behaviour.Animation.ForceMovementAnimation( 0, 0 );
        // Impatience is set back to 0 after every raise.
        Animal.AnimalInfo.InternalState.SetState( 0, AnimalNeedType.Impatience );
        Animal.AnimalInfo.Interaction.CanBeUsedByPlayer( false );
        Animal.Behaviour.ToggleAgent( !DoNotEnableAgent );
        // The same flag drives both agent and AI, so they come back on or stay off together.
        Animal.EnableAI( !DoNotEnableAgent);
        DoNotEnableAgent = false;
        Animal = null;
        // Restored to true because the coroutine set it false during the run.
        NotInterruptible = true;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        var message = "Can Do Raise Action - returning \"True\"";
        if ( animalAi != null && animalAi.AnimalInfo != null )
        {
            message += $" from animal \"{animalAi.AnimalInfo.Type}\" named \"{animalAi.AnimalInfo.Name}\".";
        }
        _logger.Log( LogType.Log, "Raise Action", this, message );
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        var message = "On Start Raise Action";
        if ( animalAi != null && animalAi.AnimalInfo != null )
        {
            message += $" from animal \"{animalAi.AnimalInfo.Type}\" named \"{animalAi.AnimalInfo.Name}\".";
        }
        animalAi.IsFleeing = false;
        _logger.Log( LogType.Log, "Raise Action", this, message );
        animalAi.Behaviour.Animation.ForceMovementAnimation( 0, 0 );
        Animal = animalAi;
        // The agent stays off for the whole raise; FinishWithAction turns it back on.
        animalAi.Behaviour.ToggleAgent( false );
        // Player use is enabled by the coroutine one frame later, not here.
        StartCoroutine( SetUsableByPlayer( animalAi ) );
        // Reset at start because a previous run ends with Raising false.
        Raising = true;
    }
    
    private IEnumerator SetUsableByPlayer(AnimalAI animalAi)
    {
        var message = "Set Usable By Player (Coroutine)";
        if ( animalAi != null && animalAi.AnimalInfo != null )
        {
            message += $" from animal \"{animalAi.AnimalInfo.Type}\" named \"{animalAi.AnimalInfo.Name}\".";
        }
        _logger.Log( LogType.Log, "Raise Action", this, message );
        // Yielding 0 waits one frame, and the null checks run after that wait.
        yield return 0;
        if ( animalAi == null )
        {
            Debug.LogError( "Critical error, animalAi is null", this );
            yield break;
        }
        if ( animalAi.AnimalInfo == null )
        {
            Debug.LogError( "Critical error, animalinfo is null", this );
            yield break;
        }
        if ( animalAi.AnimalInfo.Interaction == null )
        {
            Debug.LogError( "Critical error, interaction is null", this );
            yield break;
        }
        animalAi.AnimalInfo.Interaction.CanBeUsedByPlayer( true );
        var message2 = "AnimalInfo.Interacion.CanBeUsedByPlayer(true)";
        if ( animalAi != null && animalAi.AnimalInfo != null )
        {
            message2 += $" from animal \"{animalAi.AnimalInfo.Type}\" named \"{animalAi.AnimalInfo.Name}\".";
        }
        _logger.Log( LogType.Log, "Raise Action", this, message2 );
        // The raise becomes interruptible only after player use has been enabled.
        NotInterruptible = false;
    }
}
