using UnityEngine;

/// <summary>
/// Syrup starts the eat-from-hand animation but waits on the "Syrup" state, so the two must match
/// in the animator.
/// </summary>
public class GiveSyrupAction : AnimationAction, IUsableByAnimal
{
    protected override void PlayAnimation(AnimalAI animalAi)
    {
        animalAi.Behaviour.EatFromHand();
    }

    protected override bool AnimationIsPlaying(AnimalAI animalAi)
    {
        return animalAi.Behaviour.Animation.IsInState("Syrup");
    }
}
