/// <summary>
/// TurnOn is explicitly false, so an event left unset carries false.
/// </summary>
public class ToggleTabletEvent
{
    public bool TurnOn = false;
}
