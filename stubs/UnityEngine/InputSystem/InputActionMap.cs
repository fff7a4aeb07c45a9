// Stand-in for UnityEngine.InputSystem.InputActionMap (Unity Input System): a named set of actions and their bindings, enabled together.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    // Not [Serializable]: an instantiated component shares the map instead of a detached copy.
    public sealed class InputActionMap : IEnumerable<InputAction>, IDisposable
    {
        private readonly List<InputAction> _actions = new List<InputAction>();
        private readonly List<InputBinding> _bindings = new List<InputBinding>();
        internal InputActionAsset _asset;

        public InputActionMap(string name = null)
        {
            this.name = name;
            // The id comes from InputActionAsset.MakeId with the map's name in this stub, unlike
            // Unity, which gives a map a new random GUID when it first needs one.
            id = InputActionAsset.MakeId("map", name);
        }

        public string name { get; internal set; }

        public Guid id { get; }

        public ReadOnlyArray<InputAction> actions => new ReadOnlyArray<InputAction>(_actions.ToArray());

        /// <summary>
        /// True while any action of the map is enabled.
        /// </summary>
        public bool enabled
        {
            get
            {
                foreach (var action in _actions)
                {
                    if (action.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Every started, performed and canceled callback of the map's actions.
        /// </summary>
        public event Action<InputAction.CallbackContext> actionTriggered;

        public void Enable()
        {
            foreach (var action in _actions.ToArray())
            {
                action.Enable();
            }
        }

        public void Disable()
        {
            foreach (var action in _actions.ToArray())
            {
                action.Disable();
            }
        }

        public void Dispose()
        {
            // In this stub Dispose only disables the actions, while Unity's Dispose also releases
            // the internal state that the map's actions run on.
            Disable();
        }

        /// <summary>
        /// Finds an action by name, ignoring case.
        /// </summary>
        public InputAction FindAction(string actionName, bool throwIfNotFound = false)
        {
            if (actionName == null)
            {
                throw new ArgumentNullException(nameof(actionName));
            }
            // Only action names are matched in this stub, while Unity's FindAction also accepts an
            // action's ID in place of its name.
            foreach (var action in _actions)
            {
                if (string.Equals(action.name, actionName, StringComparison.OrdinalIgnoreCase))
                {
                    return action;
                }
            }
            if (throwIfNotFound)
            {
                throw new ArgumentException($"No action '{actionName}' in map '{name}'", nameof(actionName));
            }
            return null;
        }

        public void RemoveAllBindingOverrides()
        {
            // Only path overrides are cleared here, while Unity's RemoveAllBindingOverrides also
            // clears interaction and processor overrides, which this stub does not model.
            for (var i = 0; i < _bindings.Count; i++)
            {
                if (_bindings[i].overridePath != null)
                {
                    SetOverride(i, null);
                }
            }
        }

        public IEnumerator<InputAction> GetEnumerator()
        {
            return _actions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return _asset != null ? $"{_asset.name}:{name}" : name;
        }

        #region Internals used by actions and the asset

        internal IEnumerable<InputDevice> devicesInScope => _asset.devices.HasValue ? _asset.devices.Value : InputSystem.devices;

        internal string effectiveBindingGroup => _asset.bindingMask.HasValue ? _asset.bindingMask.Value.groups : null;

        internal int bindingCount => _bindings.Count;

        internal List<InputAction> actionList => _actions;

        internal void AttachAction(InputAction action)
        {
            action._map = this;
            _actions.Add(action);
        }

        internal void AddBindingInternal(InputBinding binding)
        {
            if (binding.id == Guid.Empty)
            {
                binding.id = InputActionAsset.MakeId("binding", $"{name}/{binding.action}/{_bindings.Count}/{binding.path}");
            }
            _bindings.Add(binding);
        }

        internal InputBinding GetBinding(int mapIndex)
        {
            return _bindings[mapIndex];
        }

        internal int FindBindingIndexById(Guid bindingId)
        {
            for (var i = 0; i < _bindings.Count; i++)
            {
                if (_bindings[i].id == bindingId)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The asset names a binding's action by its name.
        /// </summary>
        internal bool BindsTo(InputBinding binding, InputAction action)
        {
            return string.Equals(binding.action, action.name, StringComparison.OrdinalIgnoreCase);
        }

        internal InputAction ActionOf(InputBinding binding)
        {
            foreach (var action in _actions)
            {
                if (BindsTo(binding, action))
                {
                    return action;
                }
            }
            return null;
        }

        internal List<InputBinding> GetBindingsOf(InputAction action)
        {
            var result = new List<InputBinding>();
            foreach (var binding in _bindings)
            {
                if (BindsTo(binding, action))
                {
                    result.Add(binding);
                }
            }
            return result;
        }

        internal int GetMapIndexOfBinding(InputAction action, int actionBindingIndex)
        {
            var count = 0;
            for (var i = 0; i < _bindings.Count; i++)
            {
                if (!BindsTo(_bindings[i], action))
                {
                    continue;
                }
                if (count == actionBindingIndex)
                {
                    return i;
                }
                count++;
            }
            throw new ArgumentOutOfRangeException(nameof(actionBindingIndex), $"Binding index {actionBindingIndex} is out of range on action '{action}' with {count} bindings");
        }

        internal void SetOverride(int mapIndex, string path)
        {
            var binding = _bindings[mapIndex];
            binding.overridePath = path;
            _bindings[mapIndex] = binding;
            ActionOf(binding)?.Evaluate();
        }

        internal void NotifyActionTriggered(InputAction.CallbackContext context)
        {
            InputAction.Invoke(actionTriggered, context);
        }

        #endregion
    }
}
