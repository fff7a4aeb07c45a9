/// <summary>
/// Holds the previous and new LocationType plus the Location object entered.
/// </summary>
public class PlayerChangedLocationEvent
{
    public LocationType LastLocation;
    public LocationType NewLocation;
    public Location EnteredLocation;
}
