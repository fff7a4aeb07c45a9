/*
 * Each Use spawns a copy of the bag prefab half a unit along the negative local right axis,
 * through the DI container. It then forces the player to pick the copy up. It is clickable only
 * while the player's hands are empty.
 */
using UnityEngine;
using Zenject;

public class Distributor : Interactable
{
    [Inject] private readonly DiContainer _diContainer;
    [SerializeField] private Interactable _bag;

    public override void Use()
    {
        Interactable bag = _diContainer.InstantiatePrefab(_bag.gameObject, transform.position - transform.right * 0.5f,
            Quaternion.identity, null).GetComponent<Interactable>();
        _signalBus.Fire(new ForceToPickUpObjectEvent()
        {
            Object = bag
        });
        ShowInfo();
    }
    
    public override void ShowInfo()
    {
        Clickable = !_player.IsHolding();
        base.ShowInfo();
    }

    /// <summary>
    /// Empty override, so the renderer is never toggled.
    /// </summary>
    public override void ToggleRenderer(bool enable)
    {
    }
}
