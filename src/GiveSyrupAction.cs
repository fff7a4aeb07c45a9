using UnityEngine;

/// <summary>
/// Syrup is given through the eat-from-hand animation and its state.
/// </summary>
public class GiveSyrupAction : AnimationAction, IUsableByAnimal
{
    protected override void PlayAnimation(AnimalAI animalAi)
    {
        animalAi.Behaviour.EatFromHand();
    }

    protected override bool AnimationIsPlaying(AnimalAI animalAi)
    {
        return animalAi.Behaviour.Animation.IsInState("EatFromHand");
    }
}
