/// <summary>
/// Holds one Visible flag, which is false unless set.
/// </summary>
public class ToggleVisibilityOfTasksEvent
{
   public bool Visible;
}
