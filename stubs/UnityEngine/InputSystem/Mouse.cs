// Stand-in for UnityEngine.InputSystem.Mouse (Unity Input System): a mouse (or a virtual one) with position, delta, scroll and buttons.
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.LowLevel;

namespace UnityEngine.InputSystem
{
    public class Mouse : InputDevice
    {
        public Mouse() : this("Mouse", "Mouse")
        {
        }

        internal Mouse(string name, string layout) : base(name, layout)
        {
            position = AddChild(new Vector2Control("position"));
            position.noisy = true;
            delta = AddChild(new Vector2Control("delta"));
            delta.noisy = true;
            scroll = AddChild(new Vector2Control("scroll"));
            leftButton = AddChild(new ButtonControl("leftButton"));
            rightButton = AddChild(new ButtonControl("rightButton"));
            // Unity's Mouse also has forwardButton and backButton controls, which this stub leaves
            // out.
            middleButton = AddChild(new ButtonControl("middleButton"));
        }

        private static Mouse _current;

        public static Mouse current
        {
            get
            {
                InputSystem.EnsureInitialized();
                return _current;
            }
            private set => _current = value;
        }

        public Vector2Control position { get; private set; }

        public Vector2Control delta { get; private set; }

        public Vector2Control scroll { get; private set; }

        public ButtonControl leftButton { get; private set; }

        public ButtonControl rightButton { get; private set; }

        public ButtonControl middleButton { get; private set; }

        /// <summary>
        /// Moves the pointer; with no system cursor here it sets the position control.
        /// </summary>
        public void WarpCursorPosition(Vector2 position)
        {
            InputState.Change(this.position, position);
        }

        public void CopyState(out MouseState state)
        {
            state = new MouseState
            {
                position = position.ReadValue(),
                delta = delta.ReadValue(),
                scroll = scroll.ReadValue()
            };
            state.WithButton(MouseButton.Left, leftButton.isPressed);
            state.WithButton(MouseButton.Right, rightButton.isPressed);
            state.WithButton(MouseButton.Middle, middleButton.isPressed);
        }

        internal void WriteState(MouseState state)
        {
            position.WriteValue(state.position);
            delta.WriteValue(state.delta);
            scroll.WriteValue(state.scroll);
            leftButton.WriteValue(state.IsPressed(MouseButton.Left) ? 1f : 0f);
            rightButton.WriteValue(state.IsPressed(MouseButton.Right) ? 1f : 0f);
            middleButton.WriteValue(state.IsPressed(MouseButton.Middle) ? 1f : 0f);
        }

        public override void MakeCurrent()
        {
            current = this;
        }

        internal override void OnRemoved()
        {
            if (_current == this)
            {
                _current = null;
            }
        }

        internal override IEnumerable<string> layouts
        {
            get
            {
                yield return layout;
                if (layout != "Mouse")
                {
                    yield return "Mouse";
                }
            }
        }
    }
}
