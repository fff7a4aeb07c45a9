// Stand-in for UnityEngine.InputSystem.LowLevel.MouseState and MouseButton (Unity Input System): a snapshot of a mouse's state.
namespace UnityEngine.InputSystem.LowLevel
{
    public enum MouseButton
    {
        Left,
        Right,
        Middle
    }

    public struct MouseState
    {
        public Vector2 position;
        public Vector2 delta;
        public Vector2 scroll;
        public ushort buttons;

        /// <summary>
        /// Sets or clears one button bit in place and returns the changed state.
        /// </summary>
        public MouseState WithButton(MouseButton button, bool state = true)
        {
            var bit = (ushort)(1 << (int)button);
            if (state)
            {
                buttons |= bit;
            }
            else
            {
                buttons &= (ushort)~bit;
            }
            return this;
        }

        internal bool IsPressed(MouseButton button)
        {
            return (buttons & (1 << (int)button)) != 0;
        }
    }
}
