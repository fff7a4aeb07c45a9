// Stand-in for UnityEngine.InputSystem.InputBindingComposite (Unity Input System): composite bindings (2DVector, 1DAxis, One/Two Modifiers) read from their parts.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public abstract class InputBindingComposite
    {
        /// <summary>
        /// Computes the composite's value from its parts (part name with the controls it resolves
        /// to). The control returned is the most actuated part control. False for an unknown
        /// composite type.
        /// </summary>
        internal static bool Evaluate(string compositePath, List<KeyValuePair<string, List<InputControl>>> parts, out object value, out float magnitude, out InputControl control)
        {
            value = null;
            magnitude = 0f;
            control = null;
            var type = TypeOf(compositePath);

            switch (type)
            {
                case "2dvector":
                case "dpad":
                {
                    var up = ReadPart(parts, ref control, "up");
                    var down = ReadPart(parts, ref control, "down");
                    var left = ReadPart(parts, ref control, "left");
                    var right = ReadPart(parts, ref control, "right");
                    var vector = new Vector2(right - left, up - down);
                    var length = Mathf.Sqrt(vector.x * vector.x + vector.y * vector.y);
                    // Mode 0 (digital normalized, the default) gives unit length diagonals.
                    if (ReadIntParameter(compositePath, "mode", 0) == 0 && length > 0f)
                    {
                        vector = new Vector2(vector.x / length, vector.y / length);
                        length = 1f;
                    }
                    value = vector;
                    magnitude = length;
                    return true;
                }
                case "1daxis":
                case "axis":
                {
                    var negative = ReadPart(parts, ref control, "negative");
                    var positive = ReadPart(parts, ref control, "positive");
                    var axis = positive - negative;
                    value = axis;
                    magnitude = Mathf.Abs(axis);
                    return true;
                }
                case "onemodifier":
                case "buttonwithonemodifier":
                {
                    InputControl ignored = null;
                    var modifier = ReadPart(parts, ref ignored, "modifier");
                    var button = ReadPart(parts, ref control, "binding", "button");
                    var result = modifier >= ButtonControl.DefaultPressPoint ? button : 0f;
                    value = result;
                    magnitude = result;
                    return true;
                }
                case "twomodifiers":
                case "buttonwithtwomodifiers":
                {
                    InputControl ignored = null;
                    var modifier1 = ReadPart(parts, ref ignored, "modifier1");
                    var modifier2 = ReadPart(parts, ref ignored, "modifier2");
                    var button = ReadPart(parts, ref control, "binding", "button");
                    var result = modifier1 >= ButtonControl.DefaultPressPoint && modifier2 >= ButtonControl.DefaultPressPoint ? button : 0f;
                    value = result;
                    magnitude = result;
                    return true;
                }
                default:
                    return false;
            }
        }

        /// <summary>
        /// "W/A/S/D" for a 2DVector, "Ctrl+S" for a modifier composite.
        /// </summary>
        internal static string FormatDisplayString(string compositeType, List<KeyValuePair<string, string>> parts)
        {
            string Part(params string[] names)
            {
                foreach (var part in parts)
                {
                    foreach (var partName in names)
                    {
                        if (string.Equals(part.Key, partName, StringComparison.OrdinalIgnoreCase))
                        {
                            return part.Value;
                        }
                    }
                }
                return string.Empty;
            }

            switch (TypeOf(compositeType))
            {
                case "2dvector":
                case "dpad":
                    return $"{Part("up")}/{Part("left")}/{Part("down")}/{Part("right")}";
                case "1daxis":
                case "axis":
                    return $"{Part("negative")}/{Part("positive")}";
                case "onemodifier":
                case "buttonwithonemodifier":
                    return $"{Part("modifier")}+{Part("binding", "button")}";
                case "twomodifiers":
                case "buttonwithtwomodifiers":
                    return $"{Part("modifier1")}+{Part("modifier2")}+{Part("binding", "button")}";
                default:
                    var values = new List<string>();
                    foreach (var part in parts)
                    {
                        values.Add(part.Value);
                    }
                    return string.Join("/", values);
            }
        }

        private static string TypeOf(string compositePath)
        {
            var value = compositePath ?? string.Empty;
            var paren = value.IndexOf('(');
            return (paren >= 0 ? value.Substring(0, paren) : value).Trim().ToLowerInvariant();
        }

        private static int ReadIntParameter(string compositePath, string parameter, int fallback)
        {
            var open = compositePath?.IndexOf('(') ?? -1;
            var close = compositePath?.LastIndexOf(')') ?? -1;
            if (open < 0 || close <= open)
            {
                return fallback;
            }
            foreach (var pair in compositePath.Substring(open + 1, close - open - 1).Split(','))
            {
                var equals = pair.IndexOf('=');
                if (equals < 0)
                {
                    continue;
                }
                if (string.Equals(pair.Substring(0, equals).Trim(), parameter, StringComparison.OrdinalIgnoreCase)
                    && int.TryParse(pair.Substring(equals + 1).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
                {
                    return result;
                }
            }
            return fallback;
        }

        private static float ReadPart(List<KeyValuePair<string, List<InputControl>>> parts, ref InputControl strongest, params string[] names)
        {
            var best = 0f;
            foreach (var part in parts)
            {
                var matches = false;
                foreach (var partName in names)
                {
                    matches |= string.Equals(part.Key, partName, StringComparison.OrdinalIgnoreCase);
                }
                if (!matches)
                {
                    continue;
                }
                foreach (var partControl in part.Value)
                {
                    var amount = partControl is InputControl<float> axis ? Mathf.Max(0f, axis.ReadValue()) : partControl.EvaluateMagnitude();
                    if (amount > best)
                    {
                        best = amount;
                        if (strongest == null || amount > strongest.EvaluateMagnitude())
                        {
                            strongest = partControl;
                        }
                    }
                }
            }
            return best;
        }
    }
}
