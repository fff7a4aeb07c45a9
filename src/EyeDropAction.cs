/*
 * Plugs the eye-drop clip into AnimationAction: start it, then report whether the animator is in
 * "Eye Drops".
 */
using UnityEngine;

public class EyeDropAction : AnimationAction, IUsableByAnimal
{
    protected override void PlayAnimation(AnimalAI animalAi)
    {
        animalAi.Behaviour.StartEyeDropAnimation();
    }

    protected override bool AnimationIsPlaying(AnimalAI animalAi)
    {
        return animalAi.Behaviour.Animation.IsInState("Eye Drops");
    }
}
