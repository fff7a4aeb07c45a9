/*
 * Forwards every PassActionEvent to each AchievmentAction in the list, in list order, passing them
 * the shared SteamCommunicator. Initialize must run to start the subscription and Dispose removes
 * it, so events outside that window are never seen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

/// <summary>
/// Klasa przetrzymuje listę spełnianych osiągnięć 
/// </summary>
[System.Serializable]
public class AchievmentManager : IInitializable, IDisposable
{
    public List<AchievmentAction> Achievments;

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    [Inject]
    private readonly GameplaySettings _gameplaySettings;

    public void Initialize()
    {
        _signalBus.Subscribe<PassActionEvent>(ActionPerformed);
    }

    public void Dispose()
    {
        // TryUnsubscribe does not throw if the handler was never subscribed, so Dispose works even
        // when Initialize did not run.
        _signalBus.TryUnsubscribe<PassActionEvent>(ActionPerformed);
    }

    private void ActionPerformed(PassActionEvent myEvent)
    {
        // When achievements are not allowed, the whole event is dropped for every entry, not just
        // checked later.
        if(!_gameplaySettings.AchievementsAllowed)
        {
            return;
        }

        for (int i = 0; i < Achievments.Count; i++)
        {
            Achievments[i].ActionPerformed(myEvent, _steamCommunicator);
        }
    }
}
