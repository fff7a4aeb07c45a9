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
            id = InputActionAsset.MakeId("map", name);
        }

        public string name { get; internal set; }

        public Guid id { get; internal set; }

        public InputActionAsset asset => _asset;

        /// <summary>
        /// The hidden map that holds an action created on its own.
        /// </summary>
        internal bool isHidden { get; set; }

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

        public InputBinding? bindingMask { get; set; }

        public ReadOnlyArray<InputDevice>? devices { get; set; }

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
            Disable();
        }

        /// <summary>
        /// Finds an action by name (ignoring case) or by id in braces or plain.
        /// </summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            if (actionNameOrId == null)
            {
                throw new ArgumentNullException(nameof(actionNameOrId));
            }
            foreach (var action in _actions)
            {
                if (string.Equals(action.name, actionNameOrId, StringComparison.OrdinalIgnoreCase))
                {
                    return action;
                }
            }
            if (Guid.TryParse(actionNameOrId.Trim('{', '}'), out var wanted))
            {
                foreach (var action in _actions)
                {
                    if (action.id == wanted)
                    {
                        return action;
                    }
                }
            }
            if (throwIfNotFound)
            {
                throw new ArgumentException($"No action '{actionNameOrId}' in map '{name}'", nameof(actionNameOrId));
            }
            return null;
        }

        public void RemoveAllBindingOverrides()
        {
            for (var i = 0; i < _bindings.Count; i++)
            {
                if (_bindings[i].hasOverrides)
                {
                    SetOverride(i, null, null, null);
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

        #region Internals used by actions, the asset and the setup extensions

        internal IEnumerable<InputDevice> devicesInScope
        {
            get
            {
                if (devices.HasValue)
                {
                    return devices.Value;
                }
                if (_asset != null && _asset.devices.HasValue)
                {
                    return _asset.devices.Value;
                }
                return InputSystem.devices;
            }
        }

        internal string effectiveBindingGroup
        {
            get
            {
                if (bindingMask.HasValue)
                {
                    return bindingMask.Value.groups;
                }
                if (_asset != null && _asset.bindingMask.HasValue)
                {
                    return _asset.bindingMask.Value.groups;
                }
                return null;
            }
        }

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

        /// <summary>
        /// Adds after the last binding of the action (and its composite parts), so an action's
        /// bindings stay together.
        /// </summary>
        internal int AddBindingOfAction(InputAction action, InputBinding binding)
        {
            var index = _bindings.Count;
            for (var i = _bindings.Count - 1; i >= 0; i--)
            {
                if (BindsTo(_bindings[i], action))
                {
                    index = i + 1;
                    break;
                }
            }
            if (binding.id == Guid.Empty)
            {
                binding.id = InputActionAsset.MakeId("binding", $"{name}/{action.name}/{index}/{binding.path}/{binding.name}");
            }
            _bindings.Insert(index, binding);
            return index;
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

        internal bool BindsTo(InputBinding binding, InputAction action)
        {
            var target = binding.action;
            if (string.IsNullOrEmpty(target))
            {
                return isHidden;
            }
            if (string.Equals(target, action.name, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (string.Equals(target, $"{name}/{action.name}", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return Guid.TryParse(target.Trim('{', '}'), out var targetId) && targetId == action.id;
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

        internal void SetOverride(int mapIndex, string path, string interactions, string processors)
        {
            var binding = _bindings[mapIndex];
            binding.overridePath = path;
            binding.overrideInteractions = interactions;
            binding.overrideProcessors = processors;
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
