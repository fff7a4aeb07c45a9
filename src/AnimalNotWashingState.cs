/// <summary>
/// Covers the stretch when no wash is under way: each tick it lets WashAnimal partly dirty the
/// animal and ask for dirting, while entering, leaving and ShowInfo do nothing.
/// </summary>
public class AnimalNotWashingState : IWashState
{
    public WashState WashState { get; set; } = WashState.NotWashing;
    private WashAnimal _washAnimal;

    public void Initialize(WashAnimal washAnimal)
    {
        _washAnimal = washAnimal;
    }

    public void DuringState()
    {
        _washAnimal.TryToDirtAnimalPartialy();
        _washAnimal.AskForDirting();
    }

    public void OnFinishState()
    {
        
    }

    public void OnStartState()
    {
        
    }

    public void ShowInfo(AnimalInfo animal, bool shampooned, bool soaped, bool dirty)
    {
   
    }
}
