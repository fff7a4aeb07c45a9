/// <summary>
/// Pairs a Door with its opened state; Opened defaults to false, so a sender must set it to report
/// an opening.
/// </summary>
public class DoorStateEvent
{
    public Door Object;
    public bool Opened;
}
