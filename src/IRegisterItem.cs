/// <summary>
/// A place that keeps a register of the items inside it, by item type.
/// </summary>
public interface IRegisterItem
{
    /// <summary>
    /// One registered item.
    /// </summary>
    public class ItemInside
    {
    }
}
