// Stand-in for UnityEngine.InputSystem.Gamepad (Unity Input System): a gamepad with sticks, d-pad, face buttons, shoulders and triggers.
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Gamepad : InputDevice
    {
        // The controls exist for the bindings (e.g. Gamepad/buttonSouth); the game reads them only through actions.
        public Gamepad() : base("Gamepad", "Gamepad")
        {
            AddChild(new StickControl("leftStick"));
            AddChild(new StickControl("rightStick"));
            AddChild(new DpadControl("dpad"));
            foreach (string button in new[]
            {
                "buttonSouth", "buttonEast", "buttonWest", "buttonNorth", "leftShoulder", "rightShoulder",
                "leftTrigger", "rightTrigger", "start", "select", "leftStickPress", "rightStickPress"
            })
            {
                AddChild(new ButtonControl(button));
            }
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
