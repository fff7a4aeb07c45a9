/// <summary>
/// Holds a Range float that defaults to -1 when left unset.
/// </summary>
public class SetPlayersFocusRange
{
    public float Range = -1;
}
