// Stand-in for UnityEngine.InputSystem.Controls.ButtonControl (Unity Input System): a button with per-frame press and release state.
using System;

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : AxisControl
    {
        public const float DefaultPressPoint = 0.5f;

        private bool _lastPressed;
        private int _pressFrame = int.MinValue;
        private int _releaseFrame = int.MinValue;

        public ButtonControl(string name) : base(name, "Button")
        {
        }

        protected ButtonControl(string name, string layout) : base(name, layout)
        {
        }

        internal ButtonControl(string name, string layout, Func<float> read, Action<float> write) : base(name, layout, read, write)
        {
        }

        public float pressPoint { get; set; } = DefaultPressPoint;

        public bool isPressed => ReadValue() >= pressPoint;

        /// <summary>
        /// True during the frame in which the button went down (also when it went up again in the
        /// same frame).
        /// </summary>
        public bool wasPressedThisFrame => _pressFrame == InputSystem.currentFrame;

        public bool wasReleasedThisFrame => _releaseFrame == InputSystem.currentFrame;

        internal override System.Collections.Generic.IEnumerable<string> layouts
        {
            get
            {
                yield return layout;
                if (layout != "Button")
                {
                    yield return "Button";
                }
            }
        }

        internal override void AfterStateChange(int frame)
        {
            var pressed = isPressed;
            if (pressed && !_lastPressed)
            {
                _pressFrame = frame;
            }
            else if (!pressed && _lastPressed)
            {
                _releaseFrame = frame;
            }
            _lastPressed = pressed;
        }
    }
}
