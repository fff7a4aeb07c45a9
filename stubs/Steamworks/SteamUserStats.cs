// Stand-in for Steamworks.NET's SteamUserStats (Steam client): achievements and stats kept in memory for the session.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly Dictionary<string, bool> _achievements = new Dictionary<string, bool>();
        private static readonly Dictionary<string, int> _intStats = new Dictionary<string, int>();
        private static readonly Dictionary<string, float> _floatStats = new Dictionary<string, float>();

        public static bool RequestCurrentStats()
        {
            return SteamAPI.IsInitialized;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!SteamAPI.IsInitialized || string.IsNullOrEmpty(pchName))
            {
                return false;
            }

            _achievements[pchName] = true;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            if (!SteamAPI.IsInitialized || string.IsNullOrEmpty(pchName))
            {
                return false;
            }

            _achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            if (!SteamAPI.IsInitialized || string.IsNullOrEmpty(pchName))
            {
                return false;
            }

            _intStats[pchName] = nData;
            return true;
        }

        public static bool SetStat(string pchName, float fData)
        {
            if (!SteamAPI.IsInitialized || string.IsNullOrEmpty(pchName))
            {
                return false;
            }

            _floatStats[pchName] = fData;
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            if (!SteamAPI.IsInitialized || string.IsNullOrEmpty(pchName))
            {
                return false;
            }

            _intStats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool GetStat(string pchName, out float pData)
        {
            pData = 0f;
            if (!SteamAPI.IsInitialized || string.IsNullOrEmpty(pchName))
            {
                return false;
            }

            _floatStats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool StoreStats()
        {
            if (!SteamAPI.IsInitialized)
            {
                return false;
            }

            return true;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (!SteamAPI.IsInitialized)
            {
                return false;
            }

            _intStats.Clear();
            _floatStats.Clear();
            if (bAchievementsToo)
            {
                _achievements.Clear();
            }

            return true;
        }
    }
}
