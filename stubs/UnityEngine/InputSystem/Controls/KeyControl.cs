// Stand-in for UnityEngine.InputSystem.Controls.KeyControl (Unity Input System): one key of the keyboard.
namespace UnityEngine.InputSystem.Controls
{
    public class KeyControl : ButtonControl
    {
        public KeyControl(string name) : base(name, "Key")
        {
        }

        public KeyControl(string name, string displayName) : base(name, "Key")
        {
            this.displayName = displayName;
        }
    }
}
