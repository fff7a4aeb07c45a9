/// <summary>
/// Interactable whose pickup and drop overrides only call the base behaviour.
/// </summary>
public class CatTree : Interactable
{
    public override void OnDrop()
    {
        base.OnDrop();
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
    }
}
