/// <summary>
/// Pairs an Interactable reference with a Load flag.
/// </summary>
public class PutItemInWarehouseEvent
{
   public Interactable Interactable;
   public bool Load;
}
