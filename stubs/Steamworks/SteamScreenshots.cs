// Stand-in for Steamworks.NET's SteamScreenshots (Steam client): screenshots are recorded in memory, nothing is uploaded.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamScreenshots
    {
        public struct WrittenScreenshot
        {
            public ScreenshotHandle Handle;
            public byte[] RGB;
            public int Width;
            public int Height;
        }

        private static readonly List<WrittenScreenshot> _written = new List<WrittenScreenshot>();
        private static uint _lastHandle;

        /// <summary>Screenshots handed to Steam in this process, oldest first.</summary>
        public static IReadOnlyList<WrittenScreenshot> Written => _written;

        public static ScreenshotHandle WriteScreenshot(byte[] pubRGB, uint cubRGB, int nWidth, int nHeight)
        {
            if (!SteamAPI.IsInitialized || pubRGB == null || cubRGB > pubRGB.Length)
            {
                return ScreenshotHandle.Invalid;
            }

            var handle = new ScreenshotHandle(++_lastHandle);
            var copy = new byte[cubRGB];
            System.Array.Copy(pubRGB, copy, cubRGB);
            _written.Add(new WrittenScreenshot { Handle = handle, RGB = copy, Width = nWidth, Height = nHeight });
            return handle;
        }
    }
}
