// Stand-in for UnityEngine.InputSystem.InputActionSetupExtensions (Unity Input System): builds maps, actions, bindings, composites and control schemes in code.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public static class InputActionSetupExtensions
    {
        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            var map = new InputActionMap(name);
            asset.AddMapInternal(map);
            return map;
        }

        public static void AddActionMap(this InputActionAsset asset, InputActionMap map)
        {
            asset.AddMapInternal(map);
        }

        public static void RemoveActionMap(this InputActionAsset asset, InputActionMap map)
        {
            asset.RemoveMapInternal(map);
        }

        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = default, string binding = null, string interactions = null, string processors = null, string groups = null, string expectedControlLayout = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Action must have a name", nameof(name));
            }
            if (map.FindAction(name) != null)
            {
                throw new InvalidOperationException($"Cannot add action with duplicate name '{name}' to set '{map.name}'");
            }
            var action = new InputAction(name, type, null, interactions, processors, expectedControlLayout);
            action.id = InputActionAsset.MakeId("action", $"{map.name}/{name}");
            map.AttachAction(action);
            if (!string.IsNullOrEmpty(binding))
            {
                action.AddBinding(binding, groups: groups);
            }
            return action;
        }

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

        /// <summary>
        /// Adds a composite ("2DVector", "1DAxis", "OneModifier"...); its parts follow with With().
        /// </summary>
        public static CompositeSyntax AddCompositeBinding(this InputAction action, string composite, string interactions = null, string processors = null)
        {
            var binding = new InputBinding(composite, action.name, null, processors, interactions, CompositeDisplayName(composite))
            {
                isComposite = true
            };
            var map = action.GetOrCreateMap();
            var index = map.AddBindingOfAction(action, binding);
            return new CompositeSyntax(map, action, index);
        }

        /// <summary>
        /// The name the editor gives a new composite: "One Modifier", "2D Vector".
        /// </summary>
        private static string CompositeDisplayName(string composite)
        {
            var paren = composite.IndexOf('(');
            var type = paren >= 0 ? composite.Substring(0, paren) : composite;
            switch (type.ToLowerInvariant())
            {
                case "2dvector":
                    return "2D Vector";
                case "1daxis":
                    return "1D Axis";
                case "onemodifier":
                    return "One Modifier";
                case "twomodifiers":
                    return "Two Modifiers";
                default:
                    return type;
            }
        }

        public static ControlSchemeSyntax AddControlScheme(this InputActionAsset asset, string name)
        {
            asset.AddControlSchemeInternal(new InputControlScheme(name));
            return new ControlSchemeSyntax(asset, asset.controlSchemes.Count - 1);
        }

        public static void AddControlScheme(this InputActionAsset asset, InputControlScheme controlScheme)
        {
            asset.AddControlSchemeInternal(controlScheme);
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

            public bool valid => _map != null && _index >= 0;

            public InputBinding binding => _map.GetBinding(_index);

            public BindingSyntax WithName(string name)
            {
                _map.ModifyBinding(_index, b => { b.name = name; return b; });
                return this;
            }

            public BindingSyntax WithGroup(string group)
            {
                _map.ModifyBinding(_index, b => { b.groups = string.IsNullOrEmpty(b.groups) ? group : b.groups + InputBinding.Separator + group; return b; });
                return this;
            }

            public BindingSyntax WithPath(string path)
            {
                _map.ModifyBinding(_index, b => { b.path = path; return b; });
                return this;
            }
        }

        public struct CompositeSyntax
        {
            private readonly InputActionMap _map;
            private readonly InputAction _action;
            private readonly int _index;
            private int _parts;

            internal CompositeSyntax(InputActionMap map, InputAction action, int index)
            {
                _map = map;
                _action = action;
                _index = index;
                _parts = 0;
            }

            public int bindingIndex => _index;

            /// <summary>
            /// Adds a part ("Up", "Modifier", "Binding"...) right after the composite's other parts.
            /// </summary>
            public CompositeSyntax With(string name, string binding, string groups = null, string processors = null)
            {
                _parts++;
                var part = new InputBinding(binding, _action.name, groups, processors, null, name)
                {
                    isPartOfComposite = true
                };
                _map.InsertBinding(_index + _parts, part);
                return this;
            }
        }

        public struct ControlSchemeSyntax
        {
            private readonly InputActionAsset _asset;
            private readonly int _index;

            internal ControlSchemeSyntax(InputActionAsset asset, int index)
            {
                _asset = asset;
                _index = index;
            }

            public ControlSchemeSyntax WithBindingGroup(string bindingGroup)
            {
                var scheme = _asset.controlSchemes[_index];
                scheme.bindingGroup = bindingGroup;
                _asset.ReplaceControlScheme(_index, scheme);
                return this;
            }

            public ControlSchemeSyntax WithRequiredDevice(string controlPath)
            {
                return AddRequirement(controlPath, false);
            }

            public ControlSchemeSyntax WithOptionalDevice(string controlPath)
            {
                return AddRequirement(controlPath, true);
            }

            public InputControlScheme Done()
            {
                return _asset.controlSchemes[_index];
            }

            private ControlSchemeSyntax AddRequirement(string controlPath, bool optional)
            {
                var scheme = _asset.controlSchemes[_index];
                var requirements = new List<InputControlScheme.DeviceRequirement>(scheme.deviceRequirements)
                {
                    new InputControlScheme.DeviceRequirement { controlPath = controlPath, isOptional = optional }
                };
                _asset.ReplaceControlScheme(_index, new InputControlScheme(scheme.name, requirements, scheme.bindingGroup));
                return this;
            }
        }
    }
}
