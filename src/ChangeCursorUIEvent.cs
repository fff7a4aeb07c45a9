/// <summary>
/// Holds one CursorUIType value, which is Hidden unless set otherwise.
/// </summary>
public class ChangeCursorUIEvent
{
   public CursorUIType Cursor = CursorUIType.Hidden;
}
