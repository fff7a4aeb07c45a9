/// <summary>
/// Data-free projector signals, a location change carrying both the previous and the new
/// LocationType, and an event naming an animal taken away.
/// </summary>
public class StartProjectingEvent
{
}

public class EndProjectingEvent
{
}

public class RefreshHoldPositionEvent
{
}

public class UseHologramTooltipTargetEvent
{
}

//in projector  world->shelter / shelter->world
public class OnChangeProjectionLocationEvent
{
    public LocationType PreviousLocation;
    public LocationType NewLocation;
}


public class AnimalTakenAwayEvent
{
    public AnimalInfo Animal;
}
