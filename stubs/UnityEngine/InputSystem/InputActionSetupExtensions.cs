// Stand-in for UnityEngine.InputSystem.InputActionSetupExtensions (Unity Input System): builds maps, actions, bindings, composites and control schemes in code.
namespace UnityEngine.InputSystem
{
    public static class InputActionSetupExtensions
    {
        public static BindingSyntax AddBinding(this InputAction action, string path, string interactions = null, string processors = null, string groups = null)
        {
            return action.AddBinding(new InputBinding(path, action.name, groups, processors, interactions));
        }

        public static BindingSyntax AddBinding(this InputAction action, InputBinding binding)
        {
            binding.action = action.name;
            var map = action.GetOrCreateMap();
            var index = map.AddBindingOfAction(action, binding);
            return new BindingSyntax(map, index);
        }

        public struct BindingSyntax
        {
            private readonly InputActionMap _map;
            private readonly int _index;

            internal BindingSyntax(InputActionMap map, int index)
            {
                _map = map;
                _index = index;
            }
        }
    }
}
