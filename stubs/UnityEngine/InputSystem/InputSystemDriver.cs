// Test and start hook of the Input System stand-in (no Unity counterpart): presses keys, buttons and actions, moves the mouse.
using System;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Input from outside the game. Control paths are Unity's ("&lt;Keyboard&gt;/g",
    /// "&lt;Mouse&gt;/leftButton", "/VirtualMouse/position", "&lt;Gamepad&gt;/buttonSouth"); a bare
    /// name ("g", "escape") means a keyboard key. Input goes through the devices like a real
    /// event: buttons get their wasPressedThisFrame frame, actions bound to the control fire,
    /// PlayerInput switches control scheme and a running interactive rebind takes the control.
    /// Once the player loop runs InputSystem.Update each frame, input is queued and arrives at
    /// the start of the next frame (call InputSystem.Update() to deliver it at once); before that it
    /// is applied immediately.
    /// </summary>
    public static class InputSystemDriver
    {
        public static void Press(string controlPath)
        {
            SetValue(controlPath, 1f);
        }

        public static void Release(string controlPath)
        {
            SetValue(controlPath, 0f);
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

        public static void Press(InputControl control)
        {
            Write(control, 1f);
        }

        public static void Release(InputControl control)
        {
            Write(control, 0f);
        }

        public static void SetValue(string controlPath, float value)
        {
            Write(FindControl(controlPath), value);
        }

        public static void SetValue(string controlPath, Vector2 value)
        {
            Write(FindControl(controlPath), value);
        }

        /// <summary>
        /// Moves the mouse to a screen position; delta is the move (reset at the next update).
        /// </summary>
        public static void MoveMouse(Vector2 position, Mouse mouse = null)
        {
            InputSystem.QueueOrRun(() =>
            {
                var target = mouse ?? Mouse.current;
                var delta = position - target.position.ReadValue();
                target.position.WriteValue(position);
                target.delta.WriteValue(delta);
                InputSystem.OnStateChanged(target.position, true);
            });
        }

        public static void Scroll(Vector2 scroll, Mouse mouse = null)
        {
            InputSystem.QueueOrRun(() =>
            {
                var target = mouse ?? Mouse.current;
                target.scroll.WriteValue(scroll);
                InputSystem.OnStateChanged(target.scroll, true);
            });
        }

        /// <summary>
        /// Holds an action pressed without any control ("Player/Interact" style names go through
        /// PressAction). Only an enabled action reacts, as with a real key.
        /// </summary>
        public static void Press(InputAction action)
        {
            Simulate(action, 1f, 1f);
        }

        public static void Release(InputAction action)
        {
            Simulate(action, null, 0f);
        }

        public static void Tap(InputAction action)
        {
            Press(action);
            Release(action);
        }

        public static void SetValue(InputAction action, Vector2 value)
        {
            Simulate(action, value == Vector2.zero ? null : (object)value, Mathf.Sqrt(value.x * value.x + value.y * value.y));
        }

        public static void SetValue(InputAction action, float value)
        {
            Simulate(action, value == 0f ? null : (object)value, Mathf.Abs(value));
        }

        /// <summary>
        /// "Map/Action" or "Action", looked up in the actions of every enabled PlayerInput.
        /// </summary>
        public static InputAction FindAction(string actionPath)
        {
            foreach (var player in PlayerInput.all)
            {
                var action = player.actions?.FindAction(actionPath);
                if (action != null)
                {
                    return action;
                }
            }
            throw new ArgumentException($"No PlayerInput has an action '{actionPath}'", nameof(actionPath));
        }

        public static void PressAction(string actionPath)
        {
            Press(FindAction(actionPath));
        }

        public static void ReleaseAction(string actionPath)
        {
            Release(FindAction(actionPath));
        }

        public static void TapAction(string actionPath)
        {
            Tap(FindAction(actionPath));
        }

        /// <summary>
        /// Delivers queued input now (the input update of the current frame).
        /// </summary>
        public static void Update()
        {
            InputSystem.Update();
        }

        /// <summary>
        /// Fresh devices (one keyboard, one mouse), no enabled actions, nothing queued.
        /// </summary>
        public static void Reset()
        {
            InputSystem.Reset();
        }

        public static InputControl FindControl(string controlPath)
        {
            if (string.IsNullOrEmpty(controlPath))
            {
                throw new ArgumentNullException(nameof(controlPath));
            }
            var path = controlPath[0] == '<' || controlPath[0] == '/' || controlPath[0] == '*' ? controlPath : "<Keyboard>/" + controlPath;
            var found = InputControlPath.FindControls(path, InputSystem.devices);
            if (found.Count == 0)
            {
                throw new ArgumentException($"No control at '{controlPath}' on the current devices", nameof(controlPath));
            }
            return found[0];
        }

        private static void Write(InputControl control, float value)
        {
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }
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

        private static void Write(InputControl control, Vector2 value)
        {
            if (!(control is InputControl<Vector2> vector))
            {
                throw new ArgumentException($"Control '{control}' does not take a Vector2", nameof(control));
            }
            InputSystem.QueueOrRun(() =>
            {
                vector.WriteValue(value);
                InputSystem.OnStateChanged(control, true);
            });
        }

        private static void Simulate(InputAction action, object value, float magnitude)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            InputSystem.QueueOrRun(() => action.Simulate(value, magnitude));
        }
    }
}
