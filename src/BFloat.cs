/*
 * A float held within 0 to 100. Every value passes through the constructor's clamp, so + and -
 * saturate: BFloat(95) + 10 gives 100 and BFloat(3) - 5 gives 0. The implicit conversions let it
 * be used wherever float or double is expected.
 */
using UnityEngine;

[System.Serializable]
public struct BFloat : System.IEquatable<BFloat>, System.IFormattable
{
    [Range(0f,100f)]
    private readonly float _value;
    public const float MinValue = 0f;
    public const float MaxValue = 100f;

    public BFloat(float value)
    {
        _value = Mathf.Clamp(value,MinValue,MaxValue);
    }
    
    public static implicit operator float(BFloat s)
    {
        return s._value;
    }
    
    public static implicit operator double(BFloat s)
    {
        return s._value;
    }
    
    public static BFloat operator +(BFloat s, float f)
    {
        return new BFloat(s._value + f);
    }
    
    public static BFloat operator -(BFloat s, float f)
    {
        return new BFloat(s._value - f);
    }

    public override string ToString()
    {
        return _value.ToString();
    }

    public string ToString(string format, System.IFormatProvider formatProvider)
    {
        if (string.IsNullOrEmpty(format))
        {
            // An empty format falls back to one decimal, so 7 prints as "7.0".
            format = "F1";
        }
        return string.Format("{0}",_value.ToString(format, formatProvider));
    }
    
    public override int GetHashCode()
    {
        return _value.GetHashCode();
    }

    /// <summary>
    /// Uses Mathf.Approximately, while both Equals overloads compare exactly, so two values can be
    /// == yet not Equals.
    /// </summary>
    public static bool operator ==(BFloat left, BFloat right)
    {
        return Mathf.Approximately(left._value, right._value);
    }

    public static bool operator !=(BFloat left, BFloat right)
    {
        return !Mathf.Approximately(left._value, right._value);
    }
    
    public override bool Equals(object obj)
    {
        // Unboxing throws if obj is null or not a BFloat.
        return _value == ((BFloat)obj)._value;
    }
    
    public bool Equals(BFloat other)
    {
        return _value == other._value;
    }
}
