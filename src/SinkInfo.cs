/// <summary>
/// Interactable with no members beyond what it inherits.
/// </summary>
public class SinkInfo : Interactable
{
}
