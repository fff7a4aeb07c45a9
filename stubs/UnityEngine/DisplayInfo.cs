// Stand-in for UnityEngine.DisplayInfo (Unity engine): a display the window can be on.
using System;

namespace UnityEngine
{
    public struct DisplayInfo : IEquatable<DisplayInfo>
    {
        public ulong handle;
        public int width;
        public int height;
        public string name;

        public bool Equals(DisplayInfo other)
        {
            return handle == other.handle && width == other.width && height == other.height && name == other.name;
        }

        public override bool Equals(object obj)
        {
            return obj is DisplayInfo other && Equals(other);
        }

        public override int GetHashCode()
        {
            return handle.GetHashCode() ^ width.GetHashCode() ^ (height.GetHashCode() << 2);
        }
    }
}
