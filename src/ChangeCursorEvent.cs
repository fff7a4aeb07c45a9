/// <summary>
/// Holds one CursorType value in a public field and nothing else.
/// </summary>
public class ChangeCursorEvent
{
   public CursorType Cursor;
}
