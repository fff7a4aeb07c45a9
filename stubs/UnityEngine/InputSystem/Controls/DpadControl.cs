// Stand-in for UnityEngine.InputSystem.Controls.DpadControl (Unity Input System): a directional pad, four buttons read as a Vector2.
namespace UnityEngine.InputSystem.Controls
{
    public class DpadControl : Vector2Control
    {
        private float _up;
        private float _down;
        private float _left;
        private float _right;

        public DpadControl(string name) : base(name, "Dpad")
        {
            up = AddChild(new ButtonControl("up", "Button", () => _up, value => _up = value));
            down = AddChild(new ButtonControl("down", "Button", () => _down, value => _down = value));
            left = AddChild(new ButtonControl("left", "Button", () => _left, value => _left = value));
            right = AddChild(new ButtonControl("right", "Button", () => _right, value => _right = value));
        }

        public ButtonControl up { get; private set; }

        public ButtonControl down { get; private set; }

        public ButtonControl left { get; private set; }

        public ButtonControl right { get; private set; }

        public override Vector2 ReadValue()
        {
            return new Vector2(_right - _left, _up - _down);
        }

        internal override void WriteValue(Vector2 newValue)
        {
            _right = Mathf.Max(0f, newValue.x);
            _left = Mathf.Max(0f, -newValue.x);
            _up = Mathf.Max(0f, newValue.y);
            _down = Mathf.Max(0f, -newValue.y);
        }
    }
}
