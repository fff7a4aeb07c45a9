// Stand-in for UnityEngine.InputSystem.Controls.KeyControl (Unity Input System): one key of the keyboard.
namespace UnityEngine.InputSystem.Controls
{
    public class KeyControl : ButtonControl
    {
        public KeyControl(string name) : base(name, "Key")
        {
        }
    }
}
