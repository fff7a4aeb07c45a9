// Stand-in for UnityEngine.InputSystem.InputSystem (Unity Input System): the device list, the input update, and the routing of control changes to actions.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{

    public static class InputSystem
    {
        private static readonly List<InputDevice> _devices = new List<InputDevice>();
        private static readonly List<InputAction> _enabledActions = new List<InputAction>();
        private static readonly List<InputAction> _initialStateChecks = new List<InputAction>();
        private static readonly List<Action> _queuedEvents = new List<Action>();
        private static readonly List<InputActionRebindingExtensions.RebindingOperation> _rebinds = new List<InputActionRebindingExtensions.RebindingOperation>();
        private static bool _initialized;
        private static bool _inUpdate;

        /// <summary>
        /// Raised at the end of every input update, after the queued input reached the actions.
        /// </summary>
        public static event Action onAfterUpdate;

        public static ReadOnlyArray<InputDevice> devices
        {
            get
            {
                EnsureInitialized();
                return new ReadOnlyArray<InputDevice>(_devices.ToArray());
            }
        }

        /// <summary>
        /// True once something (the player loop) runs Update each frame. From then on the test and
        /// start hooks of InputSystemDriver queue their input for the next update, as a real device
        /// would; before that they apply it at once.
        /// </summary>
        public static bool isUpdateDriven { get; private set; }

        internal static int currentFrame => Time.frameCount;

        /// <summary>
        /// The frame a state change belongs to: the running frame, or between frames the next one,
        /// so that input given between two frames is "this frame" in the frame that follows.
        /// </summary>
        internal static int stampFrame => PlayerLoop.InFrame ? Time.frameCount : Time.frameCount + 1;

        /// <summary>
        /// Creates a device from a layout name: VirtualMouse (a Mouse named so), the one layout the
        /// game adds by name. Other layouts are unknown here.
        /// </summary>
        public static InputDevice AddDevice(string layout)
        {
            if (!string.Equals(layout, "VirtualMouse", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException($"Cannot find layout '{layout}'", nameof(layout));
            }
            InputDevice device = new Mouse("VirtualMouse", "VirtualMouse");
            AddDevice(device);
            return device;
        }

        public static void AddDevice(InputDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            EnsureInitialized();
            if (device.added)
            {
                throw new InvalidOperationException($"Device '{device}' has already been added to the system");
            }
            device.Rename(MakeUniqueName(device.name));
            _devices.Add(device);
            device.added = true;
            device.MakeCurrent();
        }

        /// <summary>
        /// The first device with this name, else the first with this layout (or one based on it).
        /// </summary>
        public static InputDevice GetDevice(string nameOrLayout)
        {
            EnsureInitialized();
            foreach (var device in _devices)
            {
                if (string.Equals(device.name, nameOrLayout, StringComparison.OrdinalIgnoreCase))
                {
                    return device;
                }
            }
            foreach (var device in _devices)
            {
                if (device.IsLayout(nameOrLayout))
                {
                    return device;
                }
            }
            return null;
        }

        /// <summary>
        /// The input update. The player loop calls it once at the start of each frame, before the
        /// scripts' Update: queued input reaches the controls and actions (whose callbacks run
        /// here), then onAfterUpdate is raised. Tests may call it to flush queued input at once.
        /// </summary>
        public static void Update()
        {
            EnsureInitialized();
            isUpdateDriven = true;
            if (_inUpdate)
            {
                return;
            }
            _inUpdate = true;
            try
            {
                ResetPointerDeltas();

                while (_queuedEvents.Count > 0)
                {
                    var queued = _queuedEvents.ToArray();
                    _queuedEvents.Clear();
                    foreach (var item in queued)
                    {
                        item();
                    }
                }

                if (_initialStateChecks.Count > 0)
                {
                    var checks = _initialStateChecks.ToArray();
                    _initialStateChecks.Clear();
                    foreach (var action in checks)
                    {
                        action.Evaluate();
                    }
                }

                foreach (var operation in _rebinds.ToArray())
                {
                    operation.OnUpdate();
                }

                SafeInvoke(onAfterUpdate);
            }
            finally
            {
                _inUpdate = false;
            }
        }

        #region Internals

        internal static void EnsureInitialized()
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            AddDevice(new Keyboard());
            AddDevice(new Mouse());
        }

        /// <summary>
        /// Back to a keyboard and a mouse, no enabled actions, nothing queued (for tests).
        /// </summary>
        internal static void Reset()
        {
            foreach (var action in _enabledActions.ToArray())
            {
                action.Disable();
            }
            foreach (var operation in _rebinds.ToArray())
            {
                operation.Dispose();
            }
            foreach (var device in _devices.ToArray())
            {
                device.added = false;
                device.OnRemoved();
            }
            _devices.Clear();
            _enabledActions.Clear();
            _initialStateChecks.Clear();
            _queuedEvents.Clear();
            _rebinds.Clear();
            onAfterUpdate = null;
            isUpdateDriven = false;
            _initialized = false;
            EnsureInitialized();
        }

        /// <summary>
        /// Input from outside (the driver): applied at the next Update when the player loop drives
        /// updates, else at once.
        /// </summary>
        internal static void QueueOrRun(Action inputEvent)
        {
            EnsureInitialized();
            if (isUpdateDriven && !_inUpdate)
            {
                _queuedEvents.Add(inputEvent);
            }
            else
            {
                inputEvent();
            }
        }

        internal static void RegisterEnabled(InputAction action)
        {
            EnsureInitialized();
            if (!_enabledActions.Contains(action))
            {
                _enabledActions.Add(action);
            }
        }

        internal static void UnregisterEnabled(InputAction action)
        {
            _enabledActions.Remove(action);
            _initialStateChecks.Remove(action);
        }

        internal static void RequestInitialStateCheck(InputAction action)
        {
            if (!_initialStateChecks.Contains(action))
            {
                _initialStateChecks.Add(action);
            }
        }

        internal static void RegisterRebind(InputActionRebindingExtensions.RebindingOperation operation)
        {
            if (!_rebinds.Contains(operation))
            {
                _rebinds.Add(operation);
            }
        }

        internal static void UnregisterRebind(InputActionRebindingExtensions.RebindingOperation operation)
        {
            _rebinds.Remove(operation);
        }

        /// <summary>
        /// After a control's state changed: stamps button transitions with the frame, and for input
        /// that came as an event (the driver) makes the device current, lets PlayerInput switch
        /// control schemes and feeds running rebinds; then re-evaluates the enabled actions bound
        /// to the device.
        /// </summary>
        internal static void OnStateChanged(InputControl control, bool fromEvent = false)
        {
            var device = control.device;
            var frame = stampFrame;
            if (device != null)
            {
                foreach (var item in device.allDescendants)
                {
                    item.AfterStateChange(frame);
                }
                if (fromEvent && device.added)
                {
                    device.MakeCurrent();
                }
            }
            else
            {
                control.AfterStateChange(frame);
            }

            if (fromEvent)
            {
                PlayerInput.OnDeviceInput(control);

                foreach (var operation in _rebinds.ToArray())
                {
                    operation.OnControlInput(control);
                }
            }

            foreach (var action in _enabledActions.ToArray())
            {
                if (action.enabled && (device == null || action.UsesDevice(device)))
                {
                    action.Evaluate();
                }
            }
        }

        /// <summary>
        /// Mouse delta and scroll last one update, as in Unity: back to zero at the next one.
        /// </summary>
        private static void ResetPointerDeltas()
        {
            foreach (var device in _devices.ToArray())
            {
                if (!(device is Mouse mouse))
                {
                    continue;
                }
                if (mouse.delta.ReadValue() != Vector2.zero)
                {
                    mouse.delta.WriteValue(Vector2.zero);
                    OnStateChanged(mouse.delta);
                }
                if (mouse.scroll.ReadValue() != Vector2.zero)
                {
                    mouse.scroll.WriteValue(Vector2.zero);
                    OnStateChanged(mouse.scroll);
                }
            }
        }

        private static string MakeUniqueName(string baseName)
        {
            var candidate = baseName;
            var suffix = 1;
            while (NameTaken(candidate))
            {
                candidate = baseName + suffix;
                suffix++;
            }
            return candidate;
        }

        private static bool NameTaken(string name)
        {
            foreach (var device in _devices)
            {
                if (string.Equals(device.name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private static void SafeInvoke(Action handlers)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Action handler in handlers.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }

        #endregion
    }
}
