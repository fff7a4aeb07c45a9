/// <summary>
/// Holds one Enable flag, which is false unless set.
/// </summary>
public class ToggleFocusEvent
{
   public bool Enable;
}
