using UnityEngine;

/// <summary>
/// Cage with a fixed placement point; its enable and disable hooks deliberately skip the base
/// subscriptions.
/// </summary>
public class KittensCage : Cage
{
    [SerializeField]
    private Transform _animalPosition;

    public Transform AnimalPosition => _animalPosition;

    protected override void OnEnable()
    {
        //Leave blank to not subscribe anything events
    }

    protected override void OnDisable()
    {
        //Leave blank to not unsubscribe anything events
    }
}
