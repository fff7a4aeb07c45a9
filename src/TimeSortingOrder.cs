/// <summary>
/// Two time sort directions: NewestFirst is 0, OldestFirst is 1.
/// </summary>
public enum TimeSortingOrder
{
    NewestFirst,
    OldestFirst
}
