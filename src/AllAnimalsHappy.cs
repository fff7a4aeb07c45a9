/*
 * Fires a MakeAllAnimalsHappyEvent on the signal bus every _interval seconds, first one interval
 * after Start.
 */
using UnityEngine;
using Zenject;

public class AllAnimalsHappy : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;

    [SerializeField] private float _interval = 4;

    private void Start()
    {
        InvokeRepeating("MakeHappy", _interval, _interval);
    }

    void MakeHappy()
    {
        _signalBus.TryFire(new MakeAllAnimalsHappyEvent());
    }
}
