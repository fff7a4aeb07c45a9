/// <summary>
/// Interactable whose pickup and drop overrides only call the base behavior.
/// </summary>
public class TrashBag : Interactable
{
    public override void OnPickUp()
    {
        base.OnPickUp();
    }

    public override void OnDrop()
    {
        base.OnDrop();
    }
}
