// Stand-in for UnityEngine.InputSystem.Controls.Vector2Control (Unity Input System): a 2D value.
namespace UnityEngine.InputSystem.Controls
{
    /// <summary>
    /// No x and y child controls here, unlike Unity.
    /// </summary>
    public class Vector2Control : InputControl<Vector2>
    {
        private Vector2 _value;

        public Vector2Control(string name) : base(name, "Vector2")
        {
        }

        public override Vector2 ReadValue()
        {
            return _value;
        }

        internal override void WriteValue(Vector2 newValue)
        {
            _value = newValue;
        }

        public override float EvaluateMagnitude()
        {
            var value = ReadValue();
            return Mathf.Sqrt(value.x * value.x + value.y * value.y);
        }
    }
}
