/*
 * Plugs the syringe clip into AnimationAction: start it, then report whether the animator is in
 * Syringe.
 */
using UnityEngine;

public class AnimalSyringeAction : AnimationAction, IUsableByAnimal
{
    protected override void PlayAnimation(AnimalAI animalAi)
    {
        animalAi.Behaviour.StartSyringeAnimation();
    }

    protected override bool AnimationIsPlaying(AnimalAI animalAi)
    {
        return animalAi.Behaviour.Animation.IsInState("Syringe");
    }
}
