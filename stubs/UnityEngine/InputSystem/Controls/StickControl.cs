// Stand-in for UnityEngine.InputSystem.Controls.StickControl (Unity Input System): a thumbstick, a Vector2 with up/down/left/right buttons.
namespace UnityEngine.InputSystem.Controls
{
    public class StickControl : Vector2Control
    {
        public StickControl(string name) : this(name, "Stick")
        {
        }

        protected StickControl(string name, string layout) : base(name, layout)
        {
            up = AddChild(new ButtonControl("up", "Button", () => Mathf.Max(0f, ReadValue().y), value => WriteValue(new Vector2(ReadValue().x, value))));
            down = AddChild(new ButtonControl("down", "Button", () => Mathf.Max(0f, -ReadValue().y), value => WriteValue(new Vector2(ReadValue().x, -value))));
            left = AddChild(new ButtonControl("left", "Button", () => Mathf.Max(0f, -ReadValue().x), value => WriteValue(new Vector2(-value, ReadValue().y))));
            right = AddChild(new ButtonControl("right", "Button", () => Mathf.Max(0f, ReadValue().x), value => WriteValue(new Vector2(value, ReadValue().y))));
        }

        public ButtonControl up { get; private set; }

        public ButtonControl down { get; private set; }

        public ButtonControl left { get; private set; }

        public ButtonControl right { get; private set; }
    }
}
