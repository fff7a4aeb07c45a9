/// <summary>
/// Two orders for sorting names: A to Z, and Z to A.
/// </summary>
public enum AlphabeticalSortingOrder
{
    Alphabetical,
    ReverseAlphabetical
}
