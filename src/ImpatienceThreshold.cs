/// <summary>
/// Levels from Low to High, held by each IUsableByAnimal as its ImpatienceThreshold.
/// </summary>
public enum ImpatienceThreshold
{
    Low,
    Medium,
    High
}
