// Stand-in for UnityEngine.InputSystem.InputBinding (Unity Input System): one binding of an action to a control path, with its override.
using System;

namespace UnityEngine.InputSystem
{
    [Serializable]
    public struct InputBinding : IEquatable<InputBinding>
    {
        public const char Separator = ';';

        public string name { get; set; }

        public Guid id { get; set; }

        public string path { get; set; }

        /// <summary>
        /// Control scheme groups, separated by ';' (e.g. "Keyboard&amp;Mouse;Gamepad").
        /// </summary>
        public string groups { get; set; }

        /// <summary>
        /// Name (or "map/name") of the action the binding triggers.
        /// </summary>
        public string action { get; set; }

        public bool isComposite { get; set; }

        public bool isPartOfComposite { get; set; }

        public string overridePath { get; set; }

        public string effectivePath => overridePath ?? path;

        internal bool IsInGroup(string group)
        {
            if (string.IsNullOrEmpty(group))
            {
                return true;
            }
            if (string.IsNullOrEmpty(groups))
            {
                return false;
            }
            foreach (var item in groups.Split(Separator))
            {
                if (string.Equals(item.Trim(), group, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public static InputBinding MaskByGroup(string group)
        {
            return new InputBinding { groups = group };
        }

        public bool Equals(InputBinding other)
        {
            // Unity's Equals also compares the effective interactions and processors, which this
            // stub does not model.
            return string.Equals(effectivePath, other.effectivePath, StringComparison.OrdinalIgnoreCase)
                && string.Equals(groups, other.groups, StringComparison.OrdinalIgnoreCase)
                && string.Equals(action, other.action, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return obj is InputBinding other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (effectivePath ?? string.Empty).ToLowerInvariant().GetHashCode();
        }

        public override string ToString()
        {
            var text = string.IsNullOrEmpty(action) ? effectivePath : $"{action}:{effectivePath}";
            return string.IsNullOrEmpty(groups) ? text : $"{text}[{groups}]";
        }
    }
}
