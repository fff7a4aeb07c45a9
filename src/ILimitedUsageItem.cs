/// <summary>
/// An item that runs out after a number of uses; the equipment slot shows what is left.
/// </summary>
public interface ILimitedUsageItem
{
    float GetMaxUsages();
    float GetCurrentUsagesLeft();
}
