// Stand-in for UnityEngine.InputSystem.Controls.Vector2Control (Unity Input System): a 2D value with x and y axes.
namespace UnityEngine.InputSystem.Controls
{
    public class Vector2Control : InputControl<Vector2>
    {
        private Vector2 _value;

        public Vector2Control(string name) : this(name, "Vector2")
        {
        }

        protected Vector2Control(string name, string layout) : base(name, layout)
        {
            x = AddChild(new AxisControl("x", "Axis", () => ReadValue().x, value => WriteValue(new Vector2(value, ReadValue().y))));
            y = AddChild(new AxisControl("y", "Axis", () => ReadValue().y, value => WriteValue(new Vector2(ReadValue().x, value))));
        }

        public AxisControl x { get; private set; }

        public AxisControl y { get; private set; }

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

        internal override System.Collections.Generic.IEnumerable<string> layouts
        {
            get
            {
                yield return layout;
                if (layout != "Vector2")
                {
                    yield return "Vector2";
                }
            }
        }
    }
}
