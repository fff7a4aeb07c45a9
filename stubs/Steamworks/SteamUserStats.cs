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

        public static bool SetAchievement(string name)
        {
            if (!SteamAPI.IsInitialized || string.IsNullOrEmpty(name))
            {
                return false;
            }

            _achievements[name] = true;
            return true;
        }

        /// <summary>
        /// A name that was never set reads as not achieved, and true is returned; Steam returns
        /// false for an achievement the app does not define.
        /// </summary>
        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = false;
            if (!SteamAPI.IsInitialized || string.IsNullOrEmpty(name))
            {
                return false;
            }

            _achievements.TryGetValue(name, out achieved);
            return true;
        }

        public static bool SetStat(string name, int value)
        {
            if (!SteamAPI.IsInitialized || string.IsNullOrEmpty(name))
            {
                return false;
            }

            _intStats[name] = value;
            return true;
        }

        public static bool SetStat(string name, float value)
        {
            if (!SteamAPI.IsInitialized || string.IsNullOrEmpty(name))
            {
                return false;
            }

            _floatStats[name] = value;
            return true;
        }

        /// <summary>
        /// A stat that was never set gives 0 and true here; Steam returns false for a stat the app
        /// does not define.
        /// </summary>
        public static bool GetStat(string name, out int value)
        {
            value = 0;
            if (!SteamAPI.IsInitialized || string.IsNullOrEmpty(name))
            {
                return false;
            }

            _intStats.TryGetValue(name, out value);
            return true;
        }

        public static bool GetStat(string name, out float value)
        {
            value = 0f;
            if (!SteamAPI.IsInitialized || string.IsNullOrEmpty(name))
            {
                return false;
            }

            _floatStats.TryGetValue(name, out value);
            return true;
        }

        /// <summary>
        /// Nothing is uploaded here; Steam sends the values to its servers and reports the result
        /// through a callback.
        /// </summary>
        public static bool StoreStats()
        {
            if (!SteamAPI.IsInitialized)
            {
                return false;
            }

            return true;
        }

        public static bool ResetAllStats(bool achievementsToo)
        {
            if (!SteamAPI.IsInitialized)
            {
                return false;
            }

            _intStats.Clear();
            _floatStats.Clear();
            if (achievementsToo)
            {
                _achievements.Clear();
            }

            return true;
        }
    }
}
