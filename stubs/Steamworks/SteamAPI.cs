// Stand-in for Steamworks.NET's SteamAPI and SteamUtils (Steam client): an offline Steam kept in this process.
using System;
using System.IO;

namespace Steamworks
{
    public static class SteamAPI
    {
        private static bool _initialized;

        internal static AppId_t AppId { get; private set; } = AppId_t.Invalid;

        internal static bool IsInitialized => _initialized;

        /// <summary>
        /// Always succeeds. The app id is read as Steam reads it outside the Steam client: the
        /// SteamAppId environment variable, else steam_appid.txt in the working folder.
        /// </summary>
        public static bool Init()
        {
            AppId = ReadAppId();
            _initialized = true;
            return true;
        }

        public static bool IsSteamRunning()
        {
            return _initialized;
        }

        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            return false;
        }

        public static void RunCallbacks()
        {
        }

        public static void Shutdown()
        {
            _initialized = false;
        }

        private static AppId_t ReadAppId()
        {
            string text = Environment.GetEnvironmentVariable("SteamAppId");
            if (string.IsNullOrWhiteSpace(text) && File.Exists("steam_appid.txt"))
            {
                text = File.ReadAllText("steam_appid.txt");
            }

            return uint.TryParse(text?.Trim(), out uint id) ? new AppId_t(id) : AppId_t.Invalid;
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            return SteamAPI.AppId;
        }
    }
}
