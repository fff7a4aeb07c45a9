// Stand-in for UnityEngine.Input (Unity legacy input): reads the keyboard and mouse of the Input System stand-in.
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Dictionary<KeyCode, string> KeyNames = new Dictionary<KeyCode, string>
        {
            { KeyCode.Backspace, "backspace" },
            { KeyCode.Tab, "tab" },
            { KeyCode.Return, "enter" },
            { KeyCode.Pause, "pause" },
            { KeyCode.Escape, "escape" },
            { KeyCode.Space, "space" },
            { KeyCode.Quote, "quote" },
            { KeyCode.Comma, "comma" },
            { KeyCode.Minus, "minus" },
            { KeyCode.Period, "period" },
            { KeyCode.Slash, "slash" },
            { KeyCode.Semicolon, "semicolon" },
            { KeyCode.Equals, "equals" },
            { KeyCode.LeftBracket, "leftBracket" },
            { KeyCode.Backslash, "backslash" },
            { KeyCode.RightBracket, "rightBracket" },
            { KeyCode.BackQuote, "backquote" },
            { KeyCode.Delete, "delete" },
            { KeyCode.KeypadPeriod, "numpadPeriod" },
            { KeyCode.KeypadDivide, "numpadDivide" },
            { KeyCode.KeypadMultiply, "numpadMultiply" },
            { KeyCode.KeypadMinus, "numpadMinus" },
            { KeyCode.KeypadPlus, "numpadPlus" },
            { KeyCode.KeypadEnter, "numpadEnter" },
            { KeyCode.KeypadEquals, "numpadEquals" },
            { KeyCode.UpArrow, "upArrow" },
            { KeyCode.DownArrow, "downArrow" },
            { KeyCode.RightArrow, "rightArrow" },
            { KeyCode.LeftArrow, "leftArrow" },
            { KeyCode.Insert, "insert" },
            { KeyCode.Home, "home" },
            { KeyCode.End, "end" },
            { KeyCode.PageUp, "pageUp" },
            { KeyCode.PageDown, "pageDown" },
            { KeyCode.Numlock, "numLock" },
            { KeyCode.CapsLock, "capsLock" },
            { KeyCode.ScrollLock, "scrollLock" },
            { KeyCode.RightShift, "rightShift" },
            { KeyCode.LeftShift, "leftShift" },
            { KeyCode.RightControl, "rightCtrl" },
            { KeyCode.LeftControl, "leftCtrl" },
            { KeyCode.RightAlt, "rightAlt" },
            { KeyCode.LeftAlt, "leftAlt" },
            { KeyCode.LeftCommand, "leftMeta" },
            { KeyCode.RightCommand, "rightMeta" },
            { KeyCode.Print, "printScreen" },
            { KeyCode.Menu, "contextMenu" }
        };

        public static Vector3 mousePosition
        {
            get
            {
                var mouse = InputSystem.Mouse.current;
                if (mouse == null)
                {
                    return Vector3.zero;
                }
                var position = mouse.position.ReadValue();
                return new Vector3(position.x, position.y, 0f);
            }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Find(key)?.wasPressedThisFrame ?? false;
        }

        private static ButtonControl MouseButton(int button)
        {
            var mouse = InputSystem.Mouse.current;
            if (mouse == null)
            {
                return null;
            }
            switch (button)
            {
                case 0:
                    return mouse.leftButton;
                case 1:
                    return mouse.rightButton;
                case 2:
                    return mouse.middleButton;
                case 3:
                    return mouse.backButton;
                case 4:
                    return mouse.forwardButton;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The keyboard key or mouse button a key code stands for.
        /// </summary>
        private static ButtonControl Find(KeyCode key)
        {
            if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse4)
            {
                return MouseButton(key - KeyCode.Mouse0);
            }
            var keyboard = InputSystem.Keyboard.current;
            if (keyboard == null)
            {
                return null;
            }
            string name;
            if (key >= KeyCode.A && key <= KeyCode.Z)
            {
                name = ((char)('a' + (key - KeyCode.A))).ToString();
            }
            else if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9)
            {
                name = ((char)('0' + (key - KeyCode.Alpha0))).ToString();
            }
            else if (key >= KeyCode.Keypad0 && key <= KeyCode.Keypad9)
            {
                name = "numpad" + (key - KeyCode.Keypad0);
            }
            else if (key >= KeyCode.F1 && key <= KeyCode.F12)
            {
                name = "f" + (key - KeyCode.F1 + 1);
            }
            else if (!KeyNames.TryGetValue(key, out name))
            {
                return null;
            }
            return keyboard.FindKeyControl(name);
        }
    }
}
