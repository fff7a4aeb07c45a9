/*
 * Subscribes to BlockPlayerEvent in Initialize and unsubscribes in Dispose, passing each event on
 * to SetLock.
 */
using UnityEngine;
using Zenject;

public class CursorManager : IInitializable, System.IDisposable
{
    [Inject]
    private readonly SignalBus _signalBus;

    public void Initialize()
    {
        _signalBus.Subscribe<BlockPlayerEvent>(ToggleLock);
        SetLock(true);
    }

    public void Dispose()
    {
        _signalBus?.TryUnsubscribe<BlockPlayerEvent>(ToggleLock);
    }

    public void SetLock(bool locked, bool forceHideCursor = false)
    {
    }

    public void ToggleLock(BlockPlayerEvent blockPlayerEvent)
    {
        // The flag is inverted, so a blocked player gives locked false, while the hide-cursor flag
        // is passed on unchanged.
        SetLock(!blockPlayerEvent.Blocked, blockPlayerEvent.HideCursor);
    }
}
