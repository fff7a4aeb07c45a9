/// <summary>
/// Blood sampling reuses the syringe clip and reports whether the animator is in Syringe.
/// </summary>
public class BloodSamplingAction : AnimationAction, IUsableByAnimal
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
