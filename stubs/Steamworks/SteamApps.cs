// Stand-in for Steamworks.NET's SteamApps (Steam client): no add-on is owned unless a test sets it.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamApps
    {
        private static readonly HashSet<AppId_t> _ownedApps = new HashSet<AppId_t>();

        public static bool BIsDlcInstalled(AppId_t appID)
        {
            return SteamAPI.IsInitialized && _ownedApps.Contains(appID);
        }

        /// <summary>Test-only: marks an app or add-on as owned (or not) for the rest of the process.</summary>
        public static void SetDlcOwnedForTests(AppId_t appID, bool owned)
        {
            if (owned)
            {
                _ownedApps.Add(appID);
            }
            else
            {
                _ownedApps.Remove(appID);
            }
        }
    }
}
