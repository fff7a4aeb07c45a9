// Stand-in for UnityEngine.InputSystem.InputBindingComposite (Unity Input System): the 2DVector composite (the one the
// action asset uses) read from its up/down/left/right parts.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public abstract class InputBindingComposite
    {
        /// <summary>
        /// The vector of the parts (part name with the controls it resolves to), of unit length
        /// (2DVector's default digital normalized mode). The control returned is the most actuated
        /// part control.
        /// </summary>
        internal static void Evaluate(List<KeyValuePair<string, List<InputControl>>> parts, out object value, out float magnitude, out InputControl control)
        {
            control = null;
            var up = ReadPart(parts, ref control, "up");
            var down = ReadPart(parts, ref control, "down");
            var left = ReadPart(parts, ref control, "left");
            var right = ReadPart(parts, ref control, "right");
            var vector = new Vector2(right - left, up - down);
            var length = Mathf.Sqrt(vector.x * vector.x + vector.y * vector.y);
            if (length > 0f)
            {
                vector = new Vector2(vector.x / length, vector.y / length);
                length = 1f;
            }
            value = vector;
            magnitude = length;
        }

        /// <summary>
        /// "W/A/S/D": the up, left, down and right parts.
        /// </summary>
        internal static string FormatDisplayString(List<KeyValuePair<string, string>> parts)
        {
            string Part(string name)
            {
                foreach (var part in parts)
                {
                    if (string.Equals(part.Key, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return part.Value;
                    }
                }
                return string.Empty;
            }

            return $"{Part("up")}/{Part("left")}/{Part("down")}/{Part("right")}";
        }

        private static float ReadPart(List<KeyValuePair<string, List<InputControl>>> parts, ref InputControl strongest, string name)
        {
            var best = 0f;
            foreach (var part in parts)
            {
                if (!string.Equals(part.Key, name, StringComparison.OrdinalIgnoreCase))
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
