// Stand-in for Steamworks.NET's SteamAPI (Steam client): an offline Steam kept in this process.
namespace Steamworks
{
    public static class SteamAPI
    {
        private static bool _initialized;

        internal static bool IsInitialized => _initialized;

        /// <summary>Always succeeds: the offline Steam is always there.</summary>
        public static bool Init()
        {
            _initialized = true;
            return true;
        }

        public static bool RestartAppIfNecessary(AppId_t appID)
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
    }
}
