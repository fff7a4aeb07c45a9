// Stand-in for UnityEngine.SystemInfo (Unity engine): facts from the running machine where .NET or /proc/cpuinfo has them, fixed
// values for the graphics card.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum OperatingSystemFamily
    {
        Other = 0,
        MacOSX = 1,
        Windows = 2,
        Linux = 3
    }

    public static class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;

        public static OperatingSystemFamily operatingSystemFamily
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return OperatingSystemFamily.Windows;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return OperatingSystemFamily.MacOSX;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux)) return OperatingSystemFamily.Linux;
                return OperatingSystemFamily.Other;
            }
        }

        public static string processorType => RuntimeInformation.ProcessArchitecture + " processor";
        /// <summary>MHz, from the "cpu MHz" line of /proc/cpuinfo where there is one (Linux); else 0.</summary>
        public static int processorFrequency
        {
            get
            {
                if (!File.Exists("/proc/cpuinfo")) return 0;
                foreach (string line in File.ReadLines("/proc/cpuinfo"))
                {
                    if (line.StartsWith("cpu MHz") && double.TryParse(line.Substring(line.IndexOf(':') + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out double mhz))
                    {
                        return (int)mhz;
                    }
                }
                return 0;
            }
        }

        /// <summary>MB of memory available to the process.</summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));

        public static string graphicsDeviceName => "Stand-in graphics device";
        public static int graphicsDeviceID => 0;
        public static GraphicsDeviceType graphicsDeviceType => GraphicsDeviceType.Null;
        public static string graphicsDeviceVersion => "Null 1.0";
        public static int graphicsMemorySize => 4096;
        public static int graphicsShaderLevel => 50;
    }
}
