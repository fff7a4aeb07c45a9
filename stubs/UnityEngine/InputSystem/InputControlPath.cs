// Stand-in for UnityEngine.InputSystem.InputControlPath (Unity Input System): parses control paths, finds their controls and makes readable names.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.InputSystem
{
    public static class InputControlPath
    {
        public const char Separator = '/';

        [Flags]
        public enum HumanReadableStringOptions
        {
            None = 0,
            OmitDevice = 1 << 1
        }

        private static readonly Dictionary<string, string> SpecialNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "backquote", "`" },
            { "quote", "'" },
            { "semicolon", ";" },
            { "comma", "," },
            { "period", "." },
            { "slash", "/" },
            { "backslash", "\\" },
            { "leftBracket", "[" },
            { "rightBracket", "]" },
            { "minus", "-" },
            { "equals", "=" },
            { "leftCtrl", "Left Ctrl" },
            { "rightCtrl", "Right Ctrl" },
            { "ctrl", "Ctrl" }
        };

        /// <summary>
        /// "&lt;Keyboard&gt;/leftShift" gives "Left Shift [Keyboard]", or "Left Shift" with
        /// OmitDevice. A string that is not a path comes back as it is.
        /// </summary>
        public static string ToHumanReadableString(string path, HumanReadableStringOptions options = HumanReadableStringOptions.None, InputControl control = null)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            if (!TryParse(path, out var deviceLayout, out var deviceName, out var controlPath))
            {
                return path;
            }

            var builder = new StringBuilder();
            foreach (var part in controlPath.Split(Separator))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                if (builder.Length > 0)
                {
                    builder.Append(Separator);
                }
                builder.Append(MakeDisplayName(part));
            }

            var device = deviceLayout ?? deviceName;
            if ((options & HumanReadableStringOptions.OmitDevice) == 0 && !string.IsNullOrEmpty(device) && device != "*")
            {
                if (builder.Length == 0)
                {
                    return device;
                }
                builder.Append(" [").Append(device).Append(']');
            }
            return builder.ToString();
        }

        /// <summary>
        /// Whether the path names this control: "&lt;Keyboard&gt;/space" by device layout, or
        /// "/Keyboard/space" by device name; "*" matches any device.
        /// </summary>
        public static bool Matches(string path, InputControl control)
        {
            if (control == null || !TryParse(path, out var deviceLayout, out var deviceName, out var controlPath))
            {
                return false;
            }
            var device = control.device;
            if (device == null || !DeviceMatches(device, deviceLayout, deviceName))
            {
                return false;
            }
            var found = string.IsNullOrEmpty(controlPath) ? device : device.TryGetChildControl(controlPath);
            return found == control;
        }

        /// <summary>
        /// Finds the controls a path names on the given devices, in device order.
        /// </summary>
        internal static List<InputControl> FindControls(string path, IEnumerable<InputDevice> devices)
        {
            var result = new List<InputControl>();
            if (!TryParse(path, out var deviceLayout, out var deviceName, out var controlPath))
            {
                return result;
            }
            foreach (var device in devices)
            {
                if (!DeviceMatches(device, deviceLayout, deviceName))
                {
                    continue;
                }
                var control = string.IsNullOrEmpty(controlPath) ? device : device.TryGetChildControl(controlPath);
                if (control != null && !result.Contains(control))
                {
                    result.Add(control);
                }
            }
            return result;
        }

        internal static bool DeviceMatches(InputDevice device, string deviceLayout, string deviceName)
        {
            if (deviceLayout != null)
            {
                return deviceLayout == "*" || device.IsLayout(deviceLayout);
            }
            return deviceName == "*" || string.Equals(device.name, deviceName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Splits "&lt;Layout&gt;/a/b" or "/DeviceName/a/b" or "*/a/b". Usages ("{Submit}") and
        /// other forms are not paths here.
        /// </summary>
        internal static bool TryParse(string path, out string deviceLayout, out string deviceName, out string controlPath)
        {
            deviceLayout = null;
            deviceName = null;
            controlPath = null;
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            string rest;
            if (path[0] == '<')
            {
                var close = path.IndexOf('>');
                if (close < 0)
                {
                    return false;
                }
                deviceLayout = path.Substring(1, close - 1);
                rest = path.Substring(close + 1);
            }
            else if (path[0] == '/' || path[0] == '*')
            {
                var trimmed = path[0] == '/' ? path.Substring(1) : path;
                var slash = trimmed.IndexOf(Separator);
                deviceName = slash < 0 ? trimmed : trimmed.Substring(0, slash);
                rest = slash < 0 ? string.Empty : trimmed.Substring(slash);
                if (deviceName.Length == 0)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            controlPath = rest.TrimStart(Separator);
            return true;
        }

        /// <summary>
        /// "g" gives "G", "leftShift" gives "Left Shift", "backquote" gives "`".
        /// </summary>
        internal static string MakeDisplayName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }
            if (SpecialNames.TryGetValue(name, out var special))
            {
                return special;
            }
            if (name.Length == 1)
            {
                return name.ToUpperInvariant();
            }

            var builder = new StringBuilder();
            for (var i = 0; i < name.Length; i++)
            {
                var c = name[i];
                if (i == 0)
                {
                    builder.Append(char.ToUpperInvariant(c));
                    continue;
                }
                var previous = name[i - 1];
                if (char.IsUpper(c) && !char.IsUpper(previous))
                {
                    builder.Append(' ');
                }
                builder.Append(c);
            }
            return builder.ToString();
        }
    }
}
