/*
 * Makes a kitty the passive partner in another kitty's play. SetAction stores the initiating
 * animal and its play action, and DoActions keeps this reaction running only while that play
 * action is still first in the initiator's action list.
 */
using UnityEngine;

public class KittyPlayingWithMeAction : MonoBehaviour
{
    private AnimalAI _animalPlayingWithMe;

    private PlayWithOtherKittyAction _playWithOtherKittyAction;

    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }

    public LookingAtTarget LookAtTarget { get; set; }

    public Transform TargetToLookAt { get; set; }

    public bool IsImportant { get; set; }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // StopPlay is fired only while layer 0 is in the PlayWithDog state, and the method always
        // returns true.
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog"))
        { animalBehaviour.Animation.Animator.SetTrigger("StopPlay"); }

        return true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Returns true, ending the reaction, when no partner is stored, the partner has no
        // actions, or its first action is no longer the stored play action.
        if (_animalPlayingWithMe == null || _animalPlayingWithMe.GetActions().Count == 0 ||
            (IUsableByAnimal) _animalPlayingWithMe.GetActions()[0] != _playWithOtherKittyAction)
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

    public void SetAction(AnimalAI animalAi, PlayWithOtherKittyAction playWithOtherDogAction)
    {
        _animalPlayingWithMe = animalAi;
        _playWithOtherKittyAction = playWithOtherDogAction;
    }
}
