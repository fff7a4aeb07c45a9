// Stand-in for UnityEngine.InputSystem.Gamepad (Unity Input System): a gamepad with sticks, d-pad, face buttons, shoulders and triggers.
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Gamepad : InputDevice
    {
        public Gamepad() : base("Gamepad", "Gamepad")
        {
            leftStick = AddChild(new StickControl("leftStick"));
            rightStick = AddChild(new StickControl("rightStick"));
            dpad = AddChild(new DpadControl("dpad"));
            buttonSouth = AddChild(new ButtonControl("buttonSouth"));
            buttonEast = AddChild(new ButtonControl("buttonEast"));
            buttonWest = AddChild(new ButtonControl("buttonWest"));
            buttonNorth = AddChild(new ButtonControl("buttonNorth"));
            leftShoulder = AddChild(new ButtonControl("leftShoulder"));
            rightShoulder = AddChild(new ButtonControl("rightShoulder"));
            leftTrigger = AddChild(new ButtonControl("leftTrigger"));
            rightTrigger = AddChild(new ButtonControl("rightTrigger"));
            startButton = AddChild(new ButtonControl("start"));
            selectButton = AddChild(new ButtonControl("select"));
            leftStickButton = AddChild(new ButtonControl("leftStickPress"));
            rightStickButton = AddChild(new ButtonControl("rightStickPress"));
        }

        private static Gamepad _current;

        public static Gamepad current
        {
            get
            {
                InputSystem.EnsureInitialized();
                return _current;
            }
            private set => _current = value;
        }

        public StickControl leftStick { get; private set; }

        public StickControl rightStick { get; private set; }

        public DpadControl dpad { get; private set; }

        public ButtonControl buttonSouth { get; private set; }

        public ButtonControl buttonEast { get; private set; }

        public ButtonControl buttonWest { get; private set; }

        public ButtonControl buttonNorth { get; private set; }

        public ButtonControl aButton => buttonSouth;

        public ButtonControl bButton => buttonEast;

        public ButtonControl xButton => buttonWest;

        public ButtonControl yButton => buttonNorth;

        public ButtonControl leftShoulder { get; private set; }

        public ButtonControl rightShoulder { get; private set; }

        public ButtonControl leftTrigger { get; private set; }

        public ButtonControl rightTrigger { get; private set; }

        public ButtonControl startButton { get; private set; }

        public ButtonControl selectButton { get; private set; }

        public ButtonControl leftStickButton { get; private set; }

        public ButtonControl rightStickButton { get; private set; }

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
    }
}
