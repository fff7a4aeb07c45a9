// Stand-in for UnityEngine.InputSystem.LowLevel.InputState (Unity Input System): writes a control's or device's state and lets actions see the change.
using System;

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
                case InputControl<Vector2> vector2Control when value is float number:
                    vector2Control.WriteValue(new Vector2(number, vector2Control.ReadValue().y));
                    break;
                default:
                    throw new ArgumentException($"State of type {typeof(TState).Name} cannot be written to control '{control}'", nameof(state));
            }

            InputSystem.OnStateChanged(control);
        }
    }
}
