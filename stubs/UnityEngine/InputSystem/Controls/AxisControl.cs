// Stand-in for UnityEngine.InputSystem.Controls.AxisControl (Unity Input System): a float control, stored or read from a parent.
using System;

namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl : InputControl<float>
    {
        private float _value;
        private readonly Func<float> _read;
        private readonly Action<float> _write;

        protected AxisControl(string name, string layout) : base(name, layout)
        {
        }

        /// <summary>
        /// A control whose value lives elsewhere, e.g. the x of a Vector2Control or the ctrl key
        /// made of left and right ctrl.
        /// </summary>
        internal AxisControl(string name, string layout, Func<float> read, Action<float> write) : base(name, layout)
        {
            _read = read;
            _write = write;
        }

        public override float ReadValue()
        {
            return _read != null ? _read() : _value;
        }

        internal override void WriteValue(float newValue)
        {
            if (_write != null)
            {
                _write(newValue);
            }
            else if (_read == null)
            {
                _value = newValue;
            }
        }

        public override float EvaluateMagnitude()
        {
            return Mathf.Abs(ReadValue());
        }
    }
}
