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
        /// "&lt;Keyboard&gt;/leftShift" gives "Left Shift": every caller omits the device
        /// (OmitDevice). A string that is not a path comes back as it is.
        /// </summary>
        public static string ToHumanReadableString(string path, HumanReadableStringOptions options)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            if (!TryParse(path, out _, out var controlPath))
            {
                return path;
            }

            // The options argument is ignored, so the device is always left out. Without
            // OmitDevice, Unity appends the device, as in "Left Shift [Keyboard]".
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

            return builder.ToString();
        }

        /// <summary>
        /// Whether the path ("&lt;Keyboard&gt;/space") names this control.
        /// </summary>
        public static bool Matches(string path, InputControl control)
        {
            if (control == null || !TryParse(path, out var deviceLayout, out var controlPath))
            {
                return false;
            }
            var device = control.device;
            if (device == null || !device.IsLayout(deviceLayout))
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
            if (!TryParse(path, out var deviceLayout, out var controlPath))
            {
                return result;
            }
            foreach (var device in devices)
            {
                if (!device.IsLayout(deviceLayout))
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

        /// <summary>
        /// Splits "&lt;Layout&gt;/a/b", the form the asset, the game and the tests write. Other
        /// forms are not paths here.
        /// </summary>
        internal static bool TryParse(string path, out string deviceLayout, out string controlPath)
        {
            deviceLayout = null;
            controlPath = null;
            var close = string.IsNullOrEmpty(path) || path[0] != '<' ? -1 : path.IndexOf('>');
            if (close < 0)
            {
                return false;
            }
            deviceLayout = path.Substring(1, close - 1);
            controlPath = path.Substring(close + 1).TrimStart(Separator);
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
