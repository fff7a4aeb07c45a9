/// <summary>
/// Flag payloads for demolishing and furnished buildings, plus a ticket purchase naming a shelter;
/// TicketID starts at -1 rather than 0.
/// </summary>
public class ToggleDemolishingEvent
{
    public bool Demolishing;
}

public class ToggleFurnishedBuildingsEvent
{
    public bool Enable;
}

public class ToggleLockFurnishedBuildingsEvent
{
    public bool Lock;
}

public class BuyExpandTicketEvent
{
    public ShelterName ShelterName;
    public int TicketID = -1;
}
