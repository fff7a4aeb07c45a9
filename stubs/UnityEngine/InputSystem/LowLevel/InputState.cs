// Stand-in for UnityEngine.InputSystem.LowLevel.InputState (Unity Input System): writes a control's or device's state and lets actions see the change.
using System;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem.LowLevel
{
    public static class InputState
    {
        /// <summary>
        /// Changes the state at once (not queued), as Unity does. A float written to a Vector2
        /// control lands in its x, since it overwrites only the first component of the state.
        /// </summary>
        public static void Change<TState>(InputControl control, TState state) where TState : struct
        {
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }

            object value = state;
            switch (control)
            {
                case Mouse mouse when value is MouseState mouseState:
                    mouse.WriteState(mouseState);
                    break;
                case InputControl<Vector2> vector2Control when value is Vector2 vector:
                    vector2Control.WriteValue(vector);
                    break;
                case InputControl<Vector2> vector2Control when IsNumber(value):
                    vector2Control.WriteValue(new Vector2(Convert.ToSingle(value), vector2Control.ReadValue().y));
                    break;
                case InputControl<float> floatControl when IsNumber(value):
                    floatControl.WriteValue(Convert.ToSingle(value));
                    break;
                case InputControl<float> floatControl when value is bool pressed:
                    floatControl.WriteValue(pressed ? 1f : 0f);
                    break;
                default:
                    throw new ArgumentException($"State of type {typeof(TState).Name} cannot be written to control '{control}'", nameof(state));
            }

            InputSystem.OnStateChanged(control);
        }

        private static bool IsNumber(object value)
        {
            return value is float || value is double || value is int || value is byte || value is short || value is long;
        }
    }
}
