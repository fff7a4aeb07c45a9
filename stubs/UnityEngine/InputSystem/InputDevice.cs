// Stand-in for UnityEngine.InputSystem.InputDevice (Unity Input System): a device, the root of its controls.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputDevice : InputControl
    {
        private static int _nextDeviceId = 1;

        protected InputDevice(string name, string layout) : base(name, layout)
        {
            SetDevice(this);
            deviceId = _nextDeviceId++;
        }

        public int deviceId { get; private set; }

        /// <summary>
        /// Whether the device is in InputSystem.devices.
        /// </summary>
        public bool added { get; internal set; }

        public double lastUpdateTime { get; internal set; }

        internal int lastUpdateFrame { get; set; } = int.MinValue;

        public override object ReadValueAsObject()
        {
            return null;
        }

        public override float EvaluateMagnitude()
        {
            return -1f;
        }

        /// <summary>
        /// Makes this device the one the static "current" property of its type returns.
        /// </summary>
        public virtual void MakeCurrent()
        {
        }

        /// <summary>
        /// Called when the device is removed from the system, so "current" moves elsewhere.
        /// </summary>
        internal virtual void OnRemoved()
        {
        }

        internal override IEnumerable<string> layouts
        {
            get
            {
                yield return layout;
            }
        }
    }
}
