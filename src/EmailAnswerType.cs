/// <summary>
/// Saved by name (EmailsDatabase).
/// </summary>
public enum EmailAnswerType
{
    Positive,
    Negative
}
