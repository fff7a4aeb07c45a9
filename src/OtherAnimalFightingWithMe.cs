/*
 * Makes an animal the passive side of a fight. SetAction stores the attacking animal and its fight
 * action. DoActions keeps this reaction alive only while that same fight action is first in the
 * attacker's action list. It accepts every request and does nothing on start or finish.
 */
using UnityEngine;

public class OtherAnimalFightingWithMe : MonoBehaviour, IUsableByAnimal
{
    private AnimalAI _animalFightingWithMe;

    private FightWithOtherAnimal _fightWithOtherAnimal;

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
        // StopFight is set only when layer 0 is in Growling or JumpOnAnimal, the two fight states
        // checked here.
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Growling") ||
            animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("JumpOnAnimal"))
            animalBehaviour.Animation.Animator.SetTrigger("StopFight");

        return true;
    }


    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Returns true, ending the reaction, once no attacker is stored, the attacker has no
        // actions, or its first action is a different object from the stored fight.
        if (_animalFightingWithMe == null || _animalFightingWithMe.GetActions().Count == 0 ||
            (IUsableByAnimal) _animalFightingWithMe.GetActions()[0] != _fightWithOtherAnimal)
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

    public void SetAction(AnimalAI animalAi, FightWithOtherAnimal fightWithOtherDogAction)
    {
        _animalFightingWithMe = animalAi;
        _fightWithOtherAnimal = fightWithOtherDogAction;
    }
}
