/// <summary>
/// Cage payloads: data-free entry, exit and count signals, a float Cleanliness value, and register
/// and unregister events that each name one Cage.
/// </summary>
public class AnimalEnteredEvent
{
}

public class AnimalLeftEvent
{
}

public class PassCageCleanlinessEvent
{
    public float Cleanliness;
}

public class CountShelterCleanlinessEvent
{
}

public class RegisterCageEvent
{
    public Cage Cage;
}

public class UnregisterCageEvent
{
    public Cage Cage;
}
