/// <summary>
/// The washing of one animal, as the rest of the animal sees it.
/// </summary>
public interface IWashAnimal
{
    bool Shampooned { get; }

    bool AllowToBrush();
    void DoExit();
    void Enable(bool enable);
    void EnteredCleaning();
    WashState GetWashState();
    void ShampooAnimal(float value);
    void ShowInfo();
}
