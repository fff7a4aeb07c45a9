// Stand-in for UnityEngine.InputSystem.PlayerInput (Unity Input System): a component that runs an action asset for one player, with action map and control scheme switching and C# callbacks.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Users;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        private static readonly List<PlayerInput> _all = new List<PlayerInput>();

        [SerializeField] private InputActionAsset _actions;
        [SerializeField] private string _defaultControlScheme;
        [SerializeField] private bool _neverAutoSwitchControlSchemes;

        [NonSerialized] private InputActionMap _currentActionMap;
        [NonSerialized] private InputUser _user;
        [NonSerialized] private bool _hooked;
        [NonSerialized] private bool _inputActive;

        /// <summary>
        /// Every started, performed and canceled callback of the asset's actions (PlayerInput's
        /// InvokeCSharpEvents behaviour).
        /// </summary>
        public event Action<InputAction.CallbackContext> onActionTriggered;

        /// <summary>
        /// Raised when the control scheme or the paired devices change.
        /// </summary>
        public event Action<PlayerInput> onControlsChanged;

        public InputActionAsset actions
        {
            get => _actions;
            set
            {
                if (_actions == value)
                {
                    return;
                }
                var wasHooked = _hooked;
                if (wasHooked)
                {
                    Unhook();
                }
                // Unity gives each further active PlayerInput that uses the same asset its own
                // copy of it; this stub keeps the asset as given, so players sharing one asset
                // also share its binding mask and devices.
                _actions = value;
                _currentActionMap = null;
                if (wasHooked)
                {
                    Hook();
                }
            }
        }

        public string defaultControlScheme
        {
            get => _defaultControlScheme;
            set => _defaultControlScheme = value;
        }

        public bool neverAutoSwitchControlSchemes
        {
            get => _neverAutoSwitchControlSchemes;
            set => _neverAutoSwitchControlSchemes = value;
        }

        public string currentControlScheme { get; private set; }

        public InputUser user => _user;

        public ReadOnlyArray<InputDevice> devices
        {
            get
            {
                if (!_user.valid)
                {
                    return new ReadOnlyArray<InputDevice>(new InputDevice[0]);
                }
                if (_actions == null || _actions.controlSchemes.Count == 0)
                {
                    return InputSystem.devices;
                }
                return _user.pairedDevices;
            }
        }

        /// <summary>
        /// Disables the old map and, while input is active, enables the new one.
        /// </summary>
        public void SwitchCurrentActionMap(string mapName)
        {
            if (_actions == null)
            {
                Debug.LogError($"Cannot switch to actions '{mapName}'; input is not enabled or has no actions");
                return;
            }
            var map = _actions.FindActionMap(mapName);
            if (map == null)
            {
                Debug.LogError($"Cannot find action map '{mapName}' in actions '{_actions}'");
                return;
            }
            if (_currentActionMap == map)
            {
                if (_inputActive && !map.enabled)
                {
                    map.Enable();
                }
                return;
            }
            _currentActionMap?.Disable();
            _currentActionMap = map;
            if (_inputActive)
            {
                map.Enable();
            }
        }

        private void ActivateInput()
        {
            _inputActive = true;
            // Unity switches to its defaultActionMap here when no map is current; this stub has no
            // default action map, so nothing is enabled until SwitchCurrentActionMap has been
            // called.
            _currentActionMap?.Enable();
        }

        private void DeactivateInput()
        {
            _currentActionMap?.Disable();
            _inputActive = false;
        }

        /// <summary>
        /// An instantiated copy starts without the original's runtime state.
        /// </summary>
        private void Awake()
        {
            if (!_all.Contains(this))
            {
                _currentActionMap = null;
                _user = default;
                _hooked = false;
                _inputActive = false;
            }
        }

        private void OnEnable()
        {
            if (!_all.Contains(this))
            {
                _all.Add(this);
            }
            Hook();
        }

        private void OnDisable()
        {
            Unhook();
            _all.Remove(this);
        }

        private void Hook()
        {
            if (_hooked)
            {
                return;
            }
            _hooked = true;
            if (!_user.valid)
            {
                _user = InputUser.CreateUserWithoutPairedDevices();
            }
            _user.SetChangedCallback(OnUserDevicesChanged);

            if (_actions == null)
            {
                return;
            }
            foreach (var map in _actions.actionMaps)
            {
                map.actionTriggered += OnMapActionTriggered;
            }
            PickInitialControlScheme();
            ActivateInput();
        }

        private void Unhook()
        {
            if (!_hooked)
            {
                return;
            }
            _hooked = false;
            _user.SetChangedCallback(null);
            if (_actions == null)
            {
                return;
            }
            DeactivateInput();
            foreach (var map in _actions.actionMaps)
            {
                map.actionTriggered -= OnMapActionTriggered;
            }
        }

        private void OnMapActionTriggered(InputAction.CallbackContext context)
        {
            InputAction.Invoke(onActionTriggered, context);
        }

        /// <summary>
        /// The default scheme when its devices are there, else the first scheme whose required
        /// devices are all there. Without schemes every device is used.
        /// </summary>
        private void PickInitialControlScheme()
        {
            if (_actions.controlSchemes.Count == 0)
            {
                currentControlScheme = null;
                _actions.devices = null;
                _actions.bindingMask = null;
                return;
            }

            if (!string.IsNullOrEmpty(_defaultControlScheme))
            {
                var preferred = _actions.FindControlScheme(_defaultControlScheme);
                var picked = preferred?.PickDevices(InputSystem.devices);
                if (picked != null)
                {
                    SwitchScheme(preferred.Value, picked, false);
                    return;
                }
            }
            foreach (var scheme in _actions.controlSchemes)
            {
                var picked = scheme.PickDevices(InputSystem.devices);
                if (picked != null && picked.Count > 0)
                {
                    SwitchScheme(scheme, picked, false);
                    return;
                }
            }
        }

        private void SwitchScheme(InputControlScheme scheme, List<InputDevice> pairedDevices, bool notify)
        {
            _user.SetDevicesSilently(pairedDevices);
            currentControlScheme = scheme.name;
            if (_actions != null)
            {
                _actions.bindingMask = InputBinding.MaskByGroup(scheme.bindingGroup);
                _actions.devices = _user.pairedDevices;
            }
            if (notify)
            {
                RaiseControlsChanged();
            }
        }

        private void OnUserDevicesChanged()
        {
            if (_actions != null && _actions.controlSchemes.Count > 0)
            {
                _actions.devices = _user.pairedDevices;
            }
            RaiseControlsChanged();
        }

        private void RaiseControlsChanged()
        {
            InputAction.Invoke(onControlsChanged, this);
        }

        /// <summary>
        /// Auto-switching: input from a device not paired to the player moves it to the first
        /// control scheme that supports that device.
        /// </summary>
        internal static void OnDeviceInput(InputControl control)
        {
            // Unity switches control schemes automatically only while a single PlayerInput is
            // active; this stub tries the switch for every enabled player, however many there are.
            foreach (var player in _all.ToArray())
            {
                player.HandleDeviceInput(control);
            }
        }

        private void HandleDeviceInput(InputControl control)
        {
            if (!_hooked || _neverAutoSwitchControlSchemes || _actions == null || _actions.controlSchemes.Count == 0)
            {
                return;
            }
            var device = control.device;
            if (device == null || control.noisy || control.EvaluateMagnitude() <= 0f)
            {
                return;
            }
            foreach (var paired in _user.pairedDevices)
            {
                if (paired == device)
                {
                    return;
                }
            }
            foreach (var scheme in _actions.controlSchemes)
            {
                if (!scheme.SupportsDevice(device))
                {
                    continue;
                }
                var picked = scheme.PickDevices(InputSystem.devices, device);
                if (picked != null)
                {
                    SwitchScheme(scheme, picked, true);
                    return;
                }
            }
        }
    }
}
