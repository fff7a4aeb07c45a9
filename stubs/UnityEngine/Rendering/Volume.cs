// Stand-in for UnityEngine.Rendering.Volume, VolumeProfile, VolumeComponent and VolumeParameter (Unity render pipelines): keep profiles, components and parameter values; blend and render nothing.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        private VolumeProfile _instance;
        private VolumeProfile _sharedProfile;

        public float priority;

        /// <summary>The profile asset itself, shared by every volume using it.</summary>
        public VolumeProfile sharedProfile
        {
            get => _sharedProfile;
            set
            {
                _sharedProfile = value;
                _instance = null;
            }
        }

        /// <summary>This volume's own copy of the shared profile, made on first use as in Unity.</summary>
        public VolumeProfile profile
        {
            get
            {
                if (_instance == null && _sharedProfile != null)
                {
                    _instance = _sharedProfile.Copy();
                }
                return _instance ?? _sharedProfile;
            }
            set => _instance = value;
        }
    }

    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public VolumeComponent Add(Type type, bool overrides = false)
        {
            if (components.Exists(c => c != null && c.GetType() == type))
            {
                throw new InvalidOperationException("Component already exists in the volume");
            }
            var component = (VolumeComponent)ScriptableObject.CreateInstance(type);
            component.SetAllOverridesTo(overrides);
            components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = (T)components.Find(c => c != null && c.GetType() == typeof(T));
            return component != null;
        }

        internal VolumeProfile Copy()
        {
            var copy = ScriptableObject.CreateInstance<VolumeProfile>();
            copy.name = name + " (Instance)";
            foreach (var c in components)
            {
                if (c != null)
                {
                    copy.components.Add(c.Copy());
                }
            }
            return copy;
        }
    }

    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;

        private static IEnumerable<FieldInfo> ParameterFields(Type type)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (typeof(VolumeParameter).IsAssignableFrom(field.FieldType))
                {
                    yield return field;
                }
            }
        }

        public void SetAllOverridesTo(bool state)
        {
            foreach (var field in ParameterFields(GetType()))
            {
                if (field.GetValue(this) is VolumeParameter p)
                {
                    p.overrideState = state;
                }
            }
        }

        internal VolumeComponent Copy()
        {
            var copy = (VolumeComponent)ScriptableObject.CreateInstance(GetType());
            copy.name = name;
            copy.active = active;
            foreach (var field in ParameterFields(GetType()))
            {
                if (field.GetValue(this) is VolumeParameter p)
                {
                    field.SetValue(copy, p.Clone());
                }
            }
            return copy;
        }
    }

    public abstract class VolumeParameter
    {
        public virtual bool overrideState { get; set; }

        internal abstract VolumeParameter Clone();
    }

    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;

        protected VolumeParameter(T value, bool overrideState)
        {
            m_Value = value;
            this.overrideState = overrideState;
        }

        public virtual T value
        {
            get => m_Value;
            set => m_Value = value;
        }

        public void Override(T x)
        {
            overrideState = true;
            value = x;
        }

        internal override VolumeParameter Clone() => (VolumeParameter)MemberwiseClone();

        public override string ToString() => $"{value} ({overrideState})";
    }

    public class BoolParameter : VolumeParameter<bool>
    {
        public BoolParameter(bool value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class MinFloatParameter : FloatParameter
    {
        private readonly float _min;

        public MinFloatParameter(float value, float min, bool overrideState = false) : base(value, overrideState)
        {
            _min = min;
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Mathf.Max(value, _min);
        }
    }

    public class NoInterpMinFloatParameter : VolumeParameter<float>
    {
        private readonly float _min;

        public NoInterpMinFloatParameter(float value, float min, bool overrideState = false) : base(value, overrideState)
        {
            _min = min;
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Mathf.Max(value, _min);
        }
    }

    public class ClampedFloatParameter : FloatParameter
    {
        private readonly float _min;
        private readonly float _max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState)
        {
            _min = min;
            _max = max;
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, _min, _max);
        }
    }
}
