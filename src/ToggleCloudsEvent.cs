/// <summary>
/// Carries one flag; Enable defaults to false, so a sender must set it to true.
/// </summary>
public class ToggleCloudsEvent
{
    public bool Enable;
}
