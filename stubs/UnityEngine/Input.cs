// Stand-in for UnityEngine.Input (Unity legacy input): reads the keyboard and mouse of the Input System stand-in.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        /// <summary>The keyboard controls of the key codes the game asks for.</summary>
        private static readonly Dictionary<KeyCode, string> KeyNames = new Dictionary<KeyCode, string>
        {
            { KeyCode.Return, "enter" },
            { KeyCode.Space, "space" }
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
            var keyboard = InputSystem.Keyboard.current;
            return keyboard != null && KeyNames.TryGetValue(key, out var name) && keyboard.FindKeyControl(name).wasPressedThisFrame;
        }
    }
}
