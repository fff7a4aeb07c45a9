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

        public bool isGlobal = true;
        public float priority;
        public float blendDistance;
        [Range(0f, 1f)] public float weight = 1f;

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

        public bool HasInstantiatedProfile() => _instance != null;
    }

    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
        public bool isDirty;

        public T Add<T>(bool overrides = false) where T : VolumeComponent => (T)Add(typeof(T), overrides);

        public VolumeComponent Add(Type type, bool overrides = false)
        {
            if (Has(type))
            {
                throw new InvalidOperationException("Component already exists in the volume");
            }
            var component = (VolumeComponent)ScriptableObject.CreateInstance(type);
            component.SetAllOverridesTo(overrides);
            components.Add(component);
            isDirty = true;
            return component;
        }

        public void Remove<T>() where T : VolumeComponent => components.RemoveAll(c => c is T);

        public bool Has<T>() where T : VolumeComponent => Has(typeof(T));

        public bool Has(Type type) => components.Exists(c => c != null && c.GetType() == type);

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (var c in components)
            {
                if (c != null && c.GetType() == typeof(T))
                {
                    component = (T)c;
                    return true;
                }
            }
            component = null;
            return false;
        }

        public bool TryGet<T>(Type type, out T component) where T : VolumeComponent
        {
            foreach (var c in components)
            {
                if (c != null && c.GetType() == type)
                {
                    component = (T)c;
                    return true;
                }
            }
            component = null;
            return false;
        }

        public bool TryGetSubclassOf<T>(Type type, out T component) where T : VolumeComponent
        {
            foreach (var c in components)
            {
                if (c != null && type.IsInstanceOfType(c))
                {
                    component = (T)c;
                    return true;
                }
            }
            component = null;
            return false;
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

        public string displayName { get; protected set; } = "";

        /// <summary>Every VolumeParameter field of this component, in declaration order.</summary>
        public IReadOnlyList<VolumeParameter> parameters
        {
            get
            {
                var result = new List<VolumeParameter>();
                foreach (var info in ParameterFields(GetType()))
                {
                    if (info.GetValue(this) is VolumeParameter p)
                    {
                        result.Add(p);
                    }
                }
                return result;
            }
        }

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

        public virtual void Override(VolumeComponent state, float interpFactor)
        {
        }

        public void SetAllOverridesTo(bool state)
        {
            foreach (var p in parameters)
            {
                p.overrideState = state;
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

        public VolumeParameter() : this(default, false)
        {
        }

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

        public virtual void Interp(T from, T to, float t) => m_Value = t > 0f ? to : from;

        internal override VolumeParameter Clone() => (VolumeParameter)MemberwiseClone();

        public static implicit operator T(VolumeParameter<T> prop) => prop.m_Value;

        public override string ToString() => $"{value} ({overrideState})";
    }

    public class BoolParameter : VolumeParameter<bool>
    {
        public BoolParameter(bool value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class IntParameter : VolumeParameter<int>
    {
        public IntParameter(int value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class ClampedIntParameter : IntParameter
    {
        public int min;
        public int max;

        public ClampedIntParameter(int value, int min, int max, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
        }

        public override int value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, min, max);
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
        public float min;

        public MinFloatParameter(float value, float min, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Mathf.Max(value, min);
        }
    }

    public class NoInterpMinFloatParameter : VolumeParameter<float>
    {
        public float min;

        public NoInterpMinFloatParameter(float value, float min, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Mathf.Max(value, min);
        }
    }

    public class ClampedFloatParameter : FloatParameter
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, min, max);
        }
    }

    public class ColorParameter : VolumeParameter<Color>
    {
        public ColorParameter(Color value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public class Vector2Parameter : VolumeParameter<Vector2>
    {
        public Vector2Parameter(Vector2 value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }
}
