// Stand-in for UnityEngine.InputSystem.InputActionReference (Unity Input System): an asset that points at one action of an action asset.
using System;

namespace UnityEngine.InputSystem
{
    public class InputActionReference : ScriptableObject
    {
        private InputAction _action;

        public InputActionAsset asset => _action?.actionMap?.asset;

        public InputAction action => _action;

        /// <summary>
        /// Points the reference at the action and names it "Map/Action", as Unity does.
        /// </summary>
        public void Set(InputAction action)
        {
            _action = action;
            name = action == null ? string.Empty : (action.actionMap != null ? $"{action.actionMap.name}/{action.name}" : action.name);
        }

        public void Set(InputActionAsset asset, string mapName, string actionName)
        {
            if (asset == null)
            {
                throw new ArgumentNullException(nameof(asset));
            }
            var map = asset.FindActionMap(mapName, true);
            Set(map.FindAction(actionName, true));
        }

        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference.Set(action);
            return reference;
        }

        public InputAction ToInputAction()
        {
            return _action;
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
