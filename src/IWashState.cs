/// <summary>
/// One state of WashAnimal; the current state runs DuringState every frame.
/// </summary>
public interface IWashState
{
    WashState WashState { get; set; }

    void Initialize(WashAnimal washAnimal);
    void OnStartState();
    void DuringState();
    void OnFinishState();
    void ShowInfo(AnimalInfo animal, bool shampooned, bool soaped, bool dirty);
}
