// Stand-in for UnityEngine.InputSystem.InputDevice (Unity Input System): a device, the root of its controls.
namespace UnityEngine.InputSystem
{
    public class InputDevice : InputControl
    {
        protected InputDevice(string name, string layout) : base(name, layout)
        {
            SetDevice(this);
        }

        /// <summary>
        /// Whether the device is in InputSystem.devices.
        /// </summary>
        public bool added { get; internal set; }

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
    }
}
