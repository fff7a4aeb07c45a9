// Stand-in for UnityEngine.InputSystem.Users.InputUser (Unity Input System): a user with the devices paired to it.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem.Users
{
    [Flags]
    public enum InputUserPairingOptions
    {
        None = 0,
        UnpairCurrentDevicesFromUser = 1 << 3
    }

    public struct InputUser : IEquatable<InputUser>
    {
        private static readonly List<UserData> _users = new List<UserData>();

        private readonly UserData _data;

        private InputUser(UserData data)
        {
            _data = data;
        }

        public bool valid => _data != null && _users.Contains(_data);

        public int index => _data != null ? _users.IndexOf(_data) : -1;

        public ReadOnlyArray<InputDevice> pairedDevices => new ReadOnlyArray<InputDevice>(_data != null ? _data.Devices.ToArray() : new InputDevice[0]);

        /// <summary>
        /// Pairs the device with the user; an invalid (default) user means a new user.
        /// </summary>
        public static InputUser PerformPairingWithDevice(InputDevice device, InputUser user = default, InputUserPairingOptions options = InputUserPairingOptions.None)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            if (!user.valid)
            {
                user = CreateUserWithoutPairedDevices();
            }
            var changed = false;
            if ((options & InputUserPairingOptions.UnpairCurrentDevicesFromUser) != 0 && user._data.Devices.Count > 0)
            {
                user._data.Devices.Clear();
                changed = true;
            }
            if (!user._data.Devices.Contains(device))
            {
                user._data.Devices.Add(device);
                changed = true;
            }
            if (changed)
            {
                // Unity reports pairing changes through the static InputUser.onChange event with
                // an InputUserChange kind; this stub calls only the one callback that a
                // PlayerInput set on this user.
                user._data.Changed?.Invoke();
            }
            return user;
        }

        public static InputUser CreateUserWithoutPairedDevices()
        {
            var data = new UserData();
            _users.Add(data);
            return new InputUser(data);
        }

        /// <summary>
        /// Lets PlayerInput hear about pairing changes made through PerformPairingWithDevice.
        /// </summary>
        internal void SetChangedCallback(Action callback)
        {
            if (_data != null)
            {
                _data.Changed = callback;
            }
        }

        /// <summary>
        /// Replaces the paired devices without raising the change callback.
        /// </summary>
        internal void SetDevicesSilently(IEnumerable<InputDevice> devices)
        {
            if (_data == null)
            {
                return;
            }
            _data.Devices.Clear();
            _data.Devices.AddRange(devices);
        }

        public bool Equals(InputUser other)
        {
            return _data == other._data;
        }

        public override bool Equals(object obj)
        {
            return obj is InputUser other && Equals(other);
        }

        public override int GetHashCode()
        {
            return _data?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return valid ? $"User #{index}" : "<Invalid>";
        }

        private sealed class UserData
        {
            public readonly List<InputDevice> Devices = new List<InputDevice>();
            public Action Changed;
        }
    }
}
