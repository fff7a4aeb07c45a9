/*
 * Sends each PassActionEvent to every configured SteamStat rule. Zenject's Initialize and Dispose
 * calls subscribe and unsubscribe it. No stats change while achievements are disabled or in the
 * prologue build.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[Serializable]
public class SteamStatsManager : IInitializable, IDisposable
{
    public List<SteamStat> Stats;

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
        // TryUnsubscribe is used so Dispose does not fail if the subscription is already gone.
        _signalBus.TryUnsubscribe<PassActionEvent>(ActionPerformed);
    }

    private void ActionPerformed(PassActionEvent myEvent)
    {
        if (_gameplaySettings.AchievementsAllowed == false)
        {
            return;
        }
        if (_gameplaySettings.IsPrologue)
        {
            return;
        }
        foreach (SteamStat stat in Stats)
        {
            stat.OnActionPerformed(myEvent, _steamCommunicator);
        }
    }
}
