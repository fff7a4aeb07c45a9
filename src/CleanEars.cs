/// <summary>
/// Ear cleaning starts its clip through the behaviour and reports whether the animator is in "Clean
/// ears".
/// </summary>
public class CleanEars : AnimationAction, IUsableByAnimal
{
    protected override void PlayAnimation(AnimalAI animalAi)
    {
        animalAi.Behaviour.PlayCleanEarsAnimation();
    }

    protected override bool AnimationIsPlaying(AnimalAI animalAi)
    {
        return animalAi.Behaviour.Animation.IsInState("Clean ears");
    }
}
