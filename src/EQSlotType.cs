/// <summary>
/// Three equipment slot kinds: Backpack, Scrollable and Warehouse, from 0.
/// </summary>
public enum EQSlotType
{
    Backpack,
    Scrollable,
    Warehouse
}
