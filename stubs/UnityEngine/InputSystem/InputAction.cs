// Stand-in for UnityEngine.InputSystem.InputAction (Unity Input System): an action bound to control paths; its phase, value and callbacks follow the controls.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    // Not [Serializable]: an instantiated component shares the action instead of a detached copy.
    public sealed class InputAction : IDisposable
    {
        internal InputActionMap _map;

        private InputActionPhase _phase = InputActionPhase.Disabled;
        private bool _enabled;
        private object _value;
        private InputControl _activeControl;

        internal InputAction(string name, InputActionType type, string expectedControlType)
        {
            this.name = name;
            this.type = type;
            this.expectedControlType = expectedControlType;
            id = InputActionAsset.MakeId("action", name);
        }

        public string name { get; internal set; }

        public InputActionType type { get; internal set; }

        public Guid id { get; internal set; }

        public string expectedControlType { get; set; }

        public InputActionMap actionMap => _map;

        public bool enabled => _enabled;

        public InputActionPhase phase => _enabled ? _phase : InputActionPhase.Disabled;

        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(_map.GetBindingsOf(this).ToArray());

        /// <summary>
        /// The controls the action's bindings resolve to on the devices in scope, in binding order.
        /// </summary>
        public ReadOnlyArray<InputControl> controls
        {
            get
            {
                var result = new List<InputControl>();
                foreach (var entry in ResolveBindings())
                {
                    foreach (var control in entry.Controls)
                    {
                        if (!result.Contains(control))
                        {
                            result.Add(control);
                        }
                    }
                }
                return new ReadOnlyArray<InputControl>(result.ToArray());
            }
        }

        public event Action<CallbackContext> started;

        public event Action<CallbackContext> performed;

        public event Action<CallbackContext> canceled;

        public void Enable()
        {
            if (_enabled)
            {
                return;
            }
            _enabled = true;
            _phase = InputActionPhase.Waiting;
            InputSystem.RegisterEnabled(this);
            if (type != InputActionType.Button)
            {
                // As in Unity, a Value action whose control is already actuated fires on the next
                // input update rather than in the middle of Enable.
                InputSystem.RequestInitialStateCheck(this);
            }
        }

        public void Disable()
        {
            if (!_enabled)
            {
                return;
            }
            if (_phase == InputActionPhase.Started || _phase == InputActionPhase.Performed)
            {
                _value = null;
                Fire(InputActionPhase.Canceled, InputActionPhase.Waiting);
            }
            _enabled = false;
            _phase = InputActionPhase.Disabled;
            _value = null;
            _activeControl = null;
            InputSystem.UnregisterEnabled(this);
        }

        public void Dispose()
        {
            Disable();
        }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            return ConvertValue<TValue>(ReadValueAsObject(), this, _activeControl);
        }

        public object ReadValueAsObject()
        {
            if (!_enabled)
            {
                return null;
            }
            if (_phase == InputActionPhase.Started || _phase == InputActionPhase.Performed)
            {
                return _value;
            }
            return null;
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            if (actionMap != null)
            {
                builder.Append(actionMap.name).Append('/');
            }
            builder.Append(name);
            var actionBindings = _map.GetBindingsOf(this);
            if (actionBindings.Count > 0)
            {
                builder.Append('[');
                for (var i = 0; i < actionBindings.Count; i++)
                {
                    if (i > 0)
                    {
                        builder.Append(',');
                    }
                    builder.Append(actionBindings[i].effectivePath);
                }
                builder.Append(']');
            }
            return builder.ToString();
        }

        #region Bindings and overrides

        /// <summary>
        /// Index into bindings of the first binding that resolves to the control, or -1.
        /// </summary>
        public int GetBindingIndexForControl(InputControl control)
        {
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }
            var actionBindings = _map.GetBindingsOf(this);
            var devices = _map.devicesInScope;
            for (var i = 0; i < actionBindings.Count; i++)
            {
                if (actionBindings[i].isComposite)
                {
                    continue;
                }
                if (InputControlPath.FindControls(actionBindings[i].effectivePath, devices).Contains(control))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// What the binding shows to a player: the bound control's name ("G", "Left Button"), or for
        /// a composite its parts ("W/A/S/D", "Ctrl+S").
        /// </summary>
        public string GetBindingDisplayString(int bindingIndex)
        {
            var actionBindings = _map.GetBindingsOf(this);
            if (bindingIndex < 0 || bindingIndex >= actionBindings.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(bindingIndex), $"Binding index {bindingIndex} is out of range on action '{this}' with {actionBindings.Count} bindings");
            }
            var binding = actionBindings[bindingIndex];
            if (!binding.isComposite)
            {
                return GetDisplayStringOfPath(binding.effectivePath);
            }

            var parts = new List<KeyValuePair<string, string>>();
            for (var i = bindingIndex + 1; i < actionBindings.Count && actionBindings[i].isPartOfComposite; i++)
            {
                parts.Add(new KeyValuePair<string, string>(actionBindings[i].name, GetDisplayStringOfPath(actionBindings[i].effectivePath)));
            }
            return InputBindingComposite.FormatDisplayString(parts);
        }

        private string GetDisplayStringOfPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            var found = InputControlPath.FindControls(path, _map.devicesInScope);
            if (found.Count > 0)
            {
                // The long displayName is always used here; Unity's GetBindingDisplayString
                // prefers a control's shortDisplayName, such as LMB for the left mouse button,
                // unless DisplayStringOptions.DontUseShortDisplayNames is passed.
                return found[0].displayName;
            }
            return InputControlPath.ToHumanReadableString(path, InputControlPath.HumanReadableStringOptions.OmitDevice);
        }

        /// <summary>
        /// Takes the override path of the given binding; a binding without an override puts the
        /// original path back.
        /// </summary>
        public void ApplyBindingOverride(int bindingIndex, InputBinding bindingOverride)
        {
            // Only overridePath is taken from the binding here; Unity's ApplyBindingOverride also
            // applies the binding's overrideInteractions and overrideProcessors.
            ApplyBindingOverride(bindingIndex, bindingOverride.overridePath);
        }

        public void ApplyBindingOverride(int bindingIndex, string path)
        {
            _map.SetOverride(_map.GetMapIndexOfBinding(this, bindingIndex), path);
        }

        #endregion

        #region Evaluation

        internal struct ResolvedBinding
        {
            public List<InputControl> Controls;
            public List<KeyValuePair<string, List<InputControl>>> Parts;
        }

        /// <summary>
        /// The action's bindings, in order, with the controls each resolves to. A composite comes
        /// as one entry holding its parts; bindings outside the binding mask are left out.
        /// </summary>
        internal List<ResolvedBinding> ResolveBindings()
        {
            var map = _map;
            var actionBindings = map.GetBindingsOf(this);
            var devices = map.devicesInScope;
            var mask = map.effectiveBindingGroup;
            var result = new List<ResolvedBinding>();
            for (var i = 0; i < actionBindings.Count; i++)
            {
                var binding = actionBindings[i];
                if (binding.isPartOfComposite)
                {
                    continue;
                }
                if (binding.isComposite)
                {
                    var parts = new List<KeyValuePair<string, List<InputControl>>>();
                    var controlsOfParts = new List<InputControl>();
                    for (var j = i + 1; j < actionBindings.Count && actionBindings[j].isPartOfComposite; j++)
                    {
                        var part = actionBindings[j];
                        if (!PassesMask(part, mask))
                        {
                            continue;
                        }
                        var partControls = InputControlPath.FindControls(part.effectivePath, devices);
                        parts.Add(new KeyValuePair<string, List<InputControl>>(part.name, partControls));
                        controlsOfParts.AddRange(partControls);
                    }
                    if (parts.Count > 0)
                    {
                        result.Add(new ResolvedBinding { Controls = controlsOfParts, Parts = parts });
                    }
                    continue;
                }
                if (!PassesMask(binding, mask))
                {
                    continue;
                }
                result.Add(new ResolvedBinding { Controls = InputControlPath.FindControls(binding.effectivePath, devices) });
            }
            return result;
        }

        private static bool PassesMask(InputBinding binding, string mask)
        {
            return string.IsNullOrEmpty(mask) || string.IsNullOrEmpty(binding.groups) || binding.IsInGroup(mask);
        }

        internal bool UsesDevice(InputDevice device)
        {
            foreach (var entry in ResolveBindings())
            {
                foreach (var control in entry.Controls)
                {
                    if (control.device == device)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the bound controls, picks the most actuated one and moves the phase: a Button goes
        /// Started and Performed when pressed and Canceled on release; a Value goes Started and
        /// Performed when actuated, Performed on each change, Canceled back at rest.
        /// </summary>
        internal void Evaluate()
        {
            if (!_enabled)
            {
                return;
            }

            var magnitude = 0f;
            object value = null;
            InputControl control = null;
            var haveAny = false;

            foreach (var entry in ResolveBindings())
            {
                float entryMagnitude;
                object entryValue;
                InputControl entryControl;
                if (entry.Parts != null)
                {
                    InputBindingComposite.Evaluate(entry.Parts, out entryValue, out entryMagnitude, out entryControl);
                }
                else
                {
                    entryMagnitude = -1f;
                    entryValue = null;
                    entryControl = null;
                    foreach (var candidate in entry.Controls)
                    {
                        var candidateMagnitude = candidate.EvaluateMagnitude();
                        if (candidateMagnitude > entryMagnitude)
                        {
                            entryMagnitude = candidateMagnitude;
                            entryValue = candidate.ReadValueAsObject();
                            entryControl = candidate;
                        }
                    }
                    if (entryControl == null)
                    {
                        continue;
                    }
                }

                if (!haveAny || entryMagnitude > magnitude)
                {
                    haveAny = true;
                    magnitude = entryMagnitude;
                    value = entryValue;
                    control = entryControl;
                }
            }

            if (!haveAny)
            {
                magnitude = 0f;
            }

            if (type == InputActionType.Button)
            {
                EvaluateButton(magnitude, value, control);
            }
            else
            {
                // Every type other than Button takes the Value path here; in Unity a PassThrough
                // action skips Started and fires Performed on each change of any bound control.
                EvaluateValue(magnitude, value, control);
            }
        }

        private void EvaluateButton(float magnitude, object value, InputControl control)
        {
            // Pressing and releasing use the same threshold here; Unity releases a Button action
            // only once the magnitude falls below pressPoint times
            // InputSettings.buttonReleaseThreshold, which is 0.75 by default.
            var pressed = magnitude >= PressPoint(control) && magnitude > 0f;
            if (_phase == InputActionPhase.Waiting && pressed)
            {
                StartAndPerform(value, control, InputActionPhase.Performed);
            }
            else if ((_phase == InputActionPhase.Started || _phase == InputActionPhase.Performed) && !pressed)
            {
                _value = value;
                Fire(InputActionPhase.Canceled, InputActionPhase.Waiting);
                _value = null;
                _activeControl = null;
            }
            else if (pressed)
            {
                _value = value;
                _activeControl = control;
            }
        }

        // Waiting -> Started -> Performed; a button stays Performed, a value action returns to Started.
        private void StartAndPerform(object value, InputControl control, InputActionPhase phaseAfterPerformed)
        {
            _value = value;
            _activeControl = control;
            Fire(InputActionPhase.Started, InputActionPhase.Started);
            if (_enabled && _phase == InputActionPhase.Started)
            {
                Fire(InputActionPhase.Performed, phaseAfterPerformed);
            }
        }

        private void EvaluateValue(float magnitude, object value, InputControl control)
        {
            var actuated = magnitude > 0f;
            if (_phase == InputActionPhase.Waiting && actuated)
            {
                StartAndPerform(value, control, InputActionPhase.Started);
            }
            else if ((_phase == InputActionPhase.Started || _phase == InputActionPhase.Performed) && actuated)
            {
                if (!Equals(value, _value) || control != _activeControl)
                {
                    _value = value;
                    _activeControl = control;
                    Fire(InputActionPhase.Performed, InputActionPhase.Started);
                }
            }
            else if ((_phase == InputActionPhase.Started || _phase == InputActionPhase.Performed) && !actuated)
            {
                _value = null;
                Fire(InputActionPhase.Canceled, InputActionPhase.Waiting);
                _activeControl = null;
            }
        }

        /// <summary>
        /// Sets the phase for the duration of the callbacks, calls started/performed/canceled and
        /// the map's actionTriggered (which PlayerInput listens to), then leaves the phase at
        /// phaseAfter. A throwing callback is logged and the others still run, as in Unity.
        /// </summary>
        private void Fire(InputActionPhase callbackPhase, InputActionPhase phaseAfter)
        {
            _phase = callbackPhase;

            var context = new CallbackContext(this);
            Action<CallbackContext> handlers;
            switch (callbackPhase)
            {
                case InputActionPhase.Started:
                    handlers = started;
                    break;
                case InputActionPhase.Performed:
                    handlers = performed;
                    break;
                default:
                    handlers = canceled;
                    break;
            }
            Invoke(handlers, context);
            _map?.NotifyActionTriggered(context);

            if (_enabled && _phase == callbackPhase)
            {
                _phase = phaseAfter;
            }
        }

        /// <summary>Calls every handler; one that throws is logged and the rest still run.</summary>
        internal static void Invoke<T>(Action<T> handlers, T context)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Action<T> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(context);
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }

        private static float PressPoint(InputControl control)
        {
            return control is ButtonControl button ? button.pressPoint : ButtonControl.DefaultPressPoint;
        }

        internal static TValue ConvertValue<TValue>(object value, InputAction action, InputControl control) where TValue : struct
        {
            if (value == null)
            {
                return default;
            }
            if (value is TValue typed)
            {
                return typed;
            }
            if (typeof(TValue) == typeof(float) && (value is double || value is int))
            {
                return (TValue)(object)Convert.ToSingle(value);
            }
            throw new InvalidOperationException(
                $"Cannot read value of type '{typeof(TValue).Name}' from control '{control?.path}' bound to action '{action}' (value type is '{value.GetType().Name}')");
        }

        #endregion

        /// <summary>
        /// Only the action is carried here; Unity's CallbackContext also gives the phase, control,
        /// time, ReadValue and the started, performed and canceled flags.
        /// </summary>
        public struct CallbackContext
        {
            internal CallbackContext(InputAction action)
            {
                this.action = action;
            }

            public InputAction action { get; }
        }
    }
}
