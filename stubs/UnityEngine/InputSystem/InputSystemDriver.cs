// Test and start hook of the Input System stand-in (no Unity counterpart): presses and releases keys and buttons, moves the mouse.
using System;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Input from outside the game. Control paths are Unity's ("&lt;Keyboard&gt;/g",
    /// "&lt;Mouse&gt;/leftButton"); a bare name ("g", "escape") means a keyboard key. Input goes
    /// through the devices like a real event: buttons get their wasPressedThisFrame frame, actions
    /// bound to the control fire, PlayerInput switches control scheme and a running interactive
    /// rebind takes the control. Once the player loop runs
    /// InputSystem.Update each frame, input is queued and arrives at the start of the next frame;
    /// before that it is applied immediately.
    /// </summary>
    public static class InputSystemDriver
    {
        public static void Press(string controlPath)
        {
            Write(FindControl(controlPath), 1f);
        }

        public static void Release(string controlPath)
        {
            Write(FindControl(controlPath), 0f);
        }

        /// <summary>
        /// Press and release in the same update: the button reports both wasPressedThisFrame and
        /// wasReleasedThisFrame, a Button action goes Started, Performed, Canceled.
        /// </summary>
        public static void Tap(string controlPath)
        {
            Press(controlPath);
            Release(controlPath);
        }

        /// <summary>Moves a two-axis control (the mouse's delta) by a value, as the device reports it.</summary>
        public static void Move(string controlPath, Vector2 value)
        {
            var control = (InputControl<Vector2>)FindControl(controlPath);
            InputSystem.QueueOrRun(() =>
            {
                control.WriteValue(value);
                InputSystem.OnStateChanged(control, true);
            });
        }

        private static InputControl FindControl(string controlPath)
        {
            if (string.IsNullOrEmpty(controlPath))
            {
                throw new ArgumentNullException(nameof(controlPath));
            }
            var path = controlPath[0] == '<' ? controlPath : "<Keyboard>/" + controlPath;
            var found = InputControlPath.FindControls(path, InputSystem.devices);
            if (found.Count == 0)
            {
                throw new ArgumentException($"No control at '{controlPath}' on the current devices", nameof(controlPath));
            }
            return found[0];
        }

        private static void Write(InputControl control, float value)
        {
            InputSystem.QueueOrRun(() =>
            {
                switch (control)
                {
                    case InputControl<float> axis:
                        axis.WriteValue(value);
                        break;
                    case InputControl<Vector2> vector:
                        vector.WriteValue(new Vector2(value, 0f));
                        break;
                    default:
                        throw new ArgumentException($"Control '{control}' does not take a float", nameof(control));
                }
                InputSystem.OnStateChanged(control, true);
            });
        }
    }
}
