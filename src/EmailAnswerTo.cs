/// <summary>
/// Saved by name (EmailsDatabase).
/// </summary>
public enum EmailAnswerTo
{
    Adoption,
    Finances
}
