// Stand-in for Steamworks.NET's handle types (AppId_t, ScreenshotHandle): plain value wrappers.
using System;

namespace Steamworks
{
    /// <summary>
    /// Unlike Steamworks.NET, this type defines no == or != operators and no uint conversions, so
    /// compare values with Equals.
    /// </summary>
    [Serializable]
    public struct AppId_t : IEquatable<AppId_t>
    {
        public static readonly AppId_t Invalid = new AppId_t(0);

        private uint _id;

        public AppId_t(uint id)
        {
            _id = id;
        }

        public bool Equals(AppId_t other) => _id == other._id;

        public override bool Equals(object other) => other is AppId_t appID && Equals(appID);

        public override int GetHashCode() => _id.GetHashCode();

        public override string ToString() => _id.ToString();
    }

    [Serializable]
    public struct ScreenshotHandle
    {
        public static readonly ScreenshotHandle Invalid = new ScreenshotHandle(0);

        private readonly uint _handle;

        public ScreenshotHandle(uint handle)
        {
            _handle = handle;
        }

        public override string ToString() => _handle.ToString();
    }
}
