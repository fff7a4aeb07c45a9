/*
 * Keeps an animal busy as the passive partner while another animal plays with it. SetAction
 * records that animal and its PlayWithOtherPuppyAction, and DoActions ends once the partner stops
 * running that action.
 */
using UnityEngine;

public class PuppyPlayingWithMeAction : MonoBehaviour, IUsableByAnimal
{
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; }

    private AnimalAI _animalPlayingWithMe;
    private PlayWithOtherPuppyAction _playWithOtherDogAction;

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Fires StopPlay only while the PlayWithDog state is active. The break always finishes at
        // once.
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog"))
        {
            animalBehaviour.Animation.Animator.SetTrigger("StopPlay");
        }
        return true;
    }
    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Ends when the partner is gone, has no actions, or has a different object as its first
        // action. The cast to UnityEngine.Object makes this a comparison by Unity object
        // reference.
        if (_animalPlayingWithMe == null || _animalPlayingWithMe.GetActions().Count == 0 || _animalPlayingWithMe.GetActions()[0] as UnityEngine.Object != _playWithOtherDogAction)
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
    public void SetAction(AnimalAI animalAi, PlayWithOtherPuppyAction playWithOtherDogAction)
    {
        _animalPlayingWithMe = animalAi;
        _playWithOtherDogAction = playWithOtherDogAction;
    }
}
