/// <summary>
/// Something a trigger sets off, such as travelling to another map.
/// </summary>
public interface IPerformable
{
    void Perform();
}
