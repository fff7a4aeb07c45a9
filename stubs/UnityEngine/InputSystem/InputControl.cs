// Stand-in for UnityEngine.InputSystem.InputControl (Unity Input System): a named control of a device that holds its current value.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
        private readonly List<InputControl> _children = new List<InputControl>();

        protected InputControl(string name, string layout)
        {
            this.name = name;
            this.layout = layout;
        }

        public string name { get; private set; }

        public string layout { get; private set; }

        public string displayName => InputControlPath.MakeDisplayName(name);

        public InputDevice device { get; private set; }

        public InputControl parent { get; private set; }

        /// <summary>
        /// Position and delta style controls change all the time; rebinding ignores them.
        /// </summary>
        public bool noisy { get; internal set; }

        /// <summary>
        /// For example "/Keyboard/escape" or "/Mouse/scroll/y".
        /// </summary>
        public string path
        {
            get
            {
                if (parent == null)
                {
                    return "/" + name;
                }
                return parent.path + "/" + name;
            }
        }

        public abstract object ReadValueAsObject();

        public abstract float EvaluateMagnitude();

        /// <summary>
        /// Finds a descendant by a relative path of control names ("scroll/y"), ignoring case.
        /// </summary>
        public InputControl TryGetChildControl(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            var current = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                InputControl next = null;
                foreach (var child in current._children)
                {
                    if (string.Equals(child.name, part, StringComparison.OrdinalIgnoreCase))
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        /// <summary>
        /// The layout of this control and the layouts it is based on, most derived first.
        /// </summary>
        internal virtual IEnumerable<string> layouts
        {
            get { yield return layout; }
        }

        internal bool IsLayout(string layoutName)
        {
            foreach (var item in layouts)
            {
                if (string.Equals(item, layoutName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        internal IEnumerable<InputControl> allDescendants
        {
            get
            {
                foreach (var child in _children)
                {
                    yield return child;
                    foreach (var grandChild in child.allDescendants)
                    {
                        yield return grandChild;
                    }
                }
            }
        }

        internal T AddChild<T>(T child) where T : InputControl
        {
            child.parent = this;
            _children.Add(child);
            child.SetDevice(device);
            return child;
        }

        internal void SetDevice(InputDevice owner)
        {
            device = owner;
            foreach (var child in _children)
            {
                child.SetDevice(owner);
            }
        }

        internal void Rename(string newName)
        {
            name = newName;
        }

        /// <summary>
        /// Called by the input system after any change so that controls keeping per-frame state
        /// (buttons) can stamp the frame of a transition.
        /// </summary>
        internal virtual void AfterStateChange(int frame)
        {
        }

        public override string ToString()
        {
            return $"{layout}:{path}";
        }
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        protected InputControl(string name, string layout) : base(name, layout)
        {
        }

        public abstract TValue ReadValue();

        public override object ReadValueAsObject()
        {
            return ReadValue();
        }

        /// <summary>
        /// Writes the value without notifying anyone; InputState.Change does the notifying.
        /// </summary>
        internal abstract void WriteValue(TValue newValue);
    }
}
