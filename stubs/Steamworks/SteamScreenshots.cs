// Stand-in for Steamworks.NET's SteamScreenshots (Steam client): a screenshot gets a handle; nothing is kept or uploaded.
namespace Steamworks
{
    public static class SteamScreenshots
    {
        private static uint _lastHandle;

        public static ScreenshotHandle WriteScreenshot(byte[] image, uint length, int width, int height)
        {
            if (!SteamAPI.IsInitialized || image == null || length > image.Length)
            {
                return ScreenshotHandle.Invalid;
            }

            return new ScreenshotHandle(++_lastHandle);
        }
    }
}
