/*
 * Asks for a shelter cleanliness recount each time its object is enabled.
 */
using UnityEngine;
using Zenject;

public class RefreshCleanlinessOnEnable : MonoBehaviour
{
    [Inject] readonly SignalBus _signalBus;

    private void OnEnable()
    {
        _signalBus.Fire(new CountShelterCleanlinessEvent());
    }
}
