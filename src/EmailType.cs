/// <summary>
/// Two email kinds: Regular (0) and Finances (1).
/// </summary>
public enum EmailType
{
    Regular,
    Finances
}
