using Steamworks;
using System;
using Zenject;

/// <summary>
/// The one place that talks to Steam: achievements, stats, the app ID and add-on ownership. Every
/// call is skipped while Steam is not running, so the game works without it; add-ons then count
/// as not owned.
/// </summary>
[Serializable]
public class SteamCommunicator : IInitializable
{
    private static bool SteamReady => SteamManager.Initialized;

    public void Initialize()
    {
        if (SteamReady)
            SteamUserStats.RequestCurrentStats();
    }

    /// <summary>
    /// Steam restarts the game through its client when it was started outside it with another app
    /// ID.
    /// </summary>
    public void SetAppID(uint id)
    {
        if (SteamReady && id != 0)
            SteamAPI.RestartAppIfNecessary(new AppId_t(id));
    }

    public void SetAchievement(string name)
    {
        if (!SteamReady)
            return;

        SteamUserStats.SetAchievement(name);
        SteamUserStats.StoreStats();
    }

    public bool GetAchievement(string name)
    {
        if (!SteamReady)
            return false;

        return SteamUserStats.GetAchievement(name, out bool achieved) && achieved;
    }

    public void SetStat(string name, int value)
    {
        if (!SteamReady)
            return;

        SteamUserStats.SetStat(name, value);
        SteamUserStats.StoreStats();
    }

    public void SetStat(string name, float value)
    {
        if (!SteamReady)
            return;

        SteamUserStats.SetStat(name, value);
        SteamUserStats.StoreStats();
    }

    public void AddToStat(string name, int value)
    {
        SetStat(name, GetIntStat(name) + value);
    }

    public void AddToStat(string name, float value)
    {
        SetStat(name, GetFloatStat(name) + value);
    }

    public int GetIntStat(string name)
    {
        if (!SteamReady)
            return 0;

        return SteamUserStats.GetStat(name, out int value) ? value : 0;
    }

    public float GetFloatStat(string name)
    {
        if (!SteamReady)
            return 0;

        return SteamUserStats.GetStat(name, out float value) ? value : 0;
    }

    /// <summary>
    /// Resets the stats and the achievements too.
    /// </summary>
    public void ResetAllStats()
    {
        if (!SteamReady)
            return;

        SteamUserStats.ResetAllStats(true);
        SteamUserStats.StoreStats();
    }

    /// <summary>
    /// True when the add-on is owned and installed; always false without Steam.
    /// </summary>
    public bool GetDLC(DLC dlc)
    {
        if (!SteamReady || dlc == null)
            return false;

        return SteamApps.BIsDlcInstalled(dlc.AppID);
    }
}
