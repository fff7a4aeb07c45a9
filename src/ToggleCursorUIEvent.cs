/// <summary>
/// Holds one EnableCursor flag, which is false by default.
/// </summary>
public class ToggleCursorUIEvent
{
   public bool EnableCursor;
}
