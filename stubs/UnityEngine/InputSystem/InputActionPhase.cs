// Stand-in for UnityEngine.InputSystem.InputActionPhase and InputActionType (Unity Input System).
namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Disabled,
        Waiting,
        Started,
        Performed,
        Canceled
    }

    public enum InputActionType
    {
        Value,
        Button
    }
}
