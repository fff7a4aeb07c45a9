// Stand-in for Steamworks.NET's handle types (AppId_t, ScreenshotHandle): plain value wrappers.
using System;

namespace Steamworks
{
    [Serializable]
    public struct AppId_t : IEquatable<AppId_t>
    {
        public static readonly AppId_t Invalid = new AppId_t(0);

        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public static explicit operator AppId_t(uint value) => new AppId_t(value);

        public static explicit operator uint(AppId_t that) => that.m_AppId;

        public static bool operator ==(AppId_t x, AppId_t y) => x.m_AppId == y.m_AppId;

        public static bool operator !=(AppId_t x, AppId_t y) => !(x == y);

        public bool Equals(AppId_t other) => m_AppId == other.m_AppId;

        public override bool Equals(object other) => other is AppId_t id && Equals(id);

        public override int GetHashCode() => m_AppId.GetHashCode();

        public override string ToString() => m_AppId.ToString();
    }

    [Serializable]
    public struct ScreenshotHandle : IEquatable<ScreenshotHandle>
    {
        public static readonly ScreenshotHandle Invalid = new ScreenshotHandle(0);

        public uint m_ScreenshotHandle;

        public ScreenshotHandle(uint value)
        {
            m_ScreenshotHandle = value;
        }

        public static explicit operator ScreenshotHandle(uint value) => new ScreenshotHandle(value);

        public static explicit operator uint(ScreenshotHandle that) => that.m_ScreenshotHandle;

        public static bool operator ==(ScreenshotHandle x, ScreenshotHandle y) => x.m_ScreenshotHandle == y.m_ScreenshotHandle;

        public static bool operator !=(ScreenshotHandle x, ScreenshotHandle y) => !(x == y);

        public bool Equals(ScreenshotHandle other) => m_ScreenshotHandle == other.m_ScreenshotHandle;

        public override bool Equals(object other) => other is ScreenshotHandle handle && Equals(handle);

        public override int GetHashCode() => m_ScreenshotHandle.GetHashCode();

        public override string ToString() => m_ScreenshotHandle.ToString();
    }
}
