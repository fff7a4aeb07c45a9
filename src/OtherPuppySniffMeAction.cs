/*
 * Makes a puppy the passive side of another puppy's sniffing. SetAction stores the sniffing animal
 * and its SniffOtherPuppyAction. DoActions reports done as soon as that action is no longer first
 * in the sniffer's action list.
 */
using UnityEngine;

public class OtherPuppySniffMeAction : MonoBehaviour, IUsableByAnimal
{
    private AnimalAI _animalSniffMe;

    private SniffOtherPuppyAction _sniffWithOtherAnimal;

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;

    public ImpatienceThreshold ImpatienceThreshold { get; set; }

    public bool UnableToUse { get; set; }

    public AnimalAI Animal { get; set; }
    
    public bool NotInterruptible { get; set; }
    
    public bool CurrentlyUsed { get; set; }

    public LookingAtTarget LookAtTarget { get; set; }

    public Transform TargetToLookAt { get; set; }

    public bool IsImportant { get; set; }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // The animator is read through the Animal property rather than the passed controller, and
        // the stop is skipped while Animal is null.
        if (Animal != null)
        {
            // StopPlay is set only while layer 0 is in the SniffDog state.
            if (Animal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("SniffDog"))
                Animal.Behaviour.Animation.Animator.SetTrigger("StopPlay");
        }

        return true;
    }


    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // The comparison is by reference, so a different SniffOtherPuppyAction instance at the
        // head of the list also ends the reaction.
        if (_animalSniffMe == null || _animalSniffMe.GetActions().Count == 0 ||
            (IUsableByAnimal) _animalSniffMe.GetActions()[0] != _sniffWithOtherAnimal)
        {
            return true;
        }

        return false;
    }

    public void FinishWithAction()
    {
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
    }

    public void SetAction(AnimalAI animalAi, SniffOtherPuppyAction sniffWithOtherDogAction)
    {
        _animalSniffMe = animalAi;
        _sniffWithOtherAnimal = sniffWithOtherDogAction;
    }
}
