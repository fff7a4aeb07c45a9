/*
 * Makes a horse the passive partner of another horse's play. SetAction records the initiator and
 * its PlayWithOtherHorseAction. DoActions keeps this reaction running only while that exact action
 * heads the initiator's action list, so the reaction ends by itself when the initiator moves on.
 */
using UnityEngine;

public class OtherHorsePlayingWithMeAction : MonoBehaviour, IUsableByAnimal
{
    private AnimalAI _animalPlayingWithMe;

    private PlayWithOtherHorseAction _playWithOtherHorseAction;

    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }

    public LookingAtTarget LookAtTarget { get; set; }

    public Transform TargetToLookAt { get; set; }

    public bool IsImportant { get; set; }

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }

    public ImpatienceThreshold ImpatienceThreshold { get; set; }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // The state checked here is PlayWithDog on layer 0, and the trigger is StopPlay, the same
        // pair the dog play uses.
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog"))
        { animalBehaviour.Animation.Animator.SetTrigger("StopPlay");}

        return true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // A missing initiator or an empty action list counts as finished and returns true.
        if (_animalPlayingWithMe == null || _animalPlayingWithMe.GetActions().Count == 0 ||
            (IUsableByAnimal) _animalPlayingWithMe.GetActions()[0] != _playWithOtherHorseAction)
        {
            return true;
        }

        return false;
    }

    public void FinishWithAction()
    {
    }

    public void OnStartAction(AnimalAI animalAi)
    {
    }

    public void SetAction(AnimalAI animalAi, PlayWithOtherHorseAction playWithOtherHorseAction)
    {
        _animalPlayingWithMe = animalAi;
        _playWithOtherHorseAction = playWithOtherHorseAction;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }
}
