// Stand-in for UnityEngine.InputSystem.Gamepad (Unity Input System): no gamepad is ever connected here (the input system
// has a keyboard and a mouse), so there is no current one.
namespace UnityEngine.InputSystem
{
    public class Gamepad
    {
        public static Gamepad current => null;
    }
}
