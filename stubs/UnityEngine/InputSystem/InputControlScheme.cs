// Stand-in for UnityEngine.InputSystem.InputControlScheme (Unity Input System): a named set of device requirements with its binding group.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    [Serializable]
    public struct InputControlScheme
    {
        private DeviceRequirement[] _deviceRequirements;

        public InputControlScheme(string name, IEnumerable<DeviceRequirement> devices = null, string bindingGroup = null)
        {
            this.name = name;
            this.bindingGroup = string.IsNullOrEmpty(bindingGroup) ? name : bindingGroup;
            _deviceRequirements = devices != null ? new List<DeviceRequirement>(devices).ToArray() : new DeviceRequirement[0];
        }

        public string name { get; private set; }

        public string bindingGroup { get; set; }

        public ReadOnlyArray<DeviceRequirement> deviceRequirements => new ReadOnlyArray<DeviceRequirement>(_deviceRequirements ?? new DeviceRequirement[0]);

        public bool SupportsDevice(InputDevice device)
        {
            foreach (var requirement in deviceRequirements)
            {
                if (requirement.Matches(device))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Picks a device for every requirement, preferring the device given (the one just used)
        /// and then the "current" one of each type. Null when a required device is missing.
        /// </summary>
        internal List<InputDevice> PickDevices(IEnumerable<InputDevice> available, InputDevice preferred = null)
        {
            var picked = new List<InputDevice>();
            foreach (var requirement in deviceRequirements)
            {
                InputDevice match = null;
                if (preferred != null && requirement.Matches(preferred) && !picked.Contains(preferred))
                {
                    match = preferred;
                }
                if (match == null)
                {
                    foreach (var current in new InputDevice[] { Keyboard.current, Mouse.current })
                    {
                        if (current != null && current.added && requirement.Matches(current) && !picked.Contains(current))
                        {
                            match = current;
                            break;
                        }
                    }
                }
                if (match == null)
                {
                    foreach (var device in available)
                    {
                        if (requirement.Matches(device) && !picked.Contains(device))
                        {
                            match = device;
                            break;
                        }
                    }
                }
                if (match != null)
                {
                    picked.Add(match);
                }
                else if (!requirement.isOptional)
                {
                    return null;
                }
            }
            return picked;
        }

        public override string ToString()
        {
            return name;
        }

        [Serializable]
        public struct DeviceRequirement
        {
            public string controlPath { get; set; }

            public bool isOptional { get; set; }

            internal bool Matches(InputDevice device)
            {
                // Only the layout in angle brackets is checked, and anything after it in
                // controlPath is ignored. "<Gamepad>/leftStick" matches any gamepad here, while
                // Unity matches the whole path against the device.
                return device != null && InputControlPath.TryParse(controlPath, out var layout, out _) && device.IsLayout(layout);
            }

            public override string ToString()
            {
                return isOptional ? controlPath + " (Optional)" : controlPath;
            }
        }
    }
}
