/// <summary>
/// Runs its effect on the animal after it was given to it.
/// </summary>
public interface IApplicable
{
    void AfterApplication(AnimalInfo animal);
}
