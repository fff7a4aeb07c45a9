// Stand-in for UnityEngine.InputSystem.InputActionReference (Unity Input System): an asset that points at one action of an action asset.
namespace UnityEngine.InputSystem
{
    public class InputActionReference : ScriptableObject
    {
        private InputAction _action;

        public InputAction action => _action;

        /// <summary>
        /// Points the reference at the action and names it "Map/Action", as Unity does.
        /// </summary>
        public void Set(InputAction action)
        {
            _action = action;
            name = action == null ? string.Empty : (action.actionMap != null ? $"{action.actionMap.name}/{action.name}" : action.name);
        }

        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference.Set(action);
            return reference;
        }

        public static implicit operator InputAction(InputActionReference reference)
        {
            return reference?.action;
        }

        public override string ToString()
        {
            return _action != null ? $"{name} ({_action})" : name;
        }
    }
}
