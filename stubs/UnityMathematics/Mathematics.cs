// Stand-in for Unity.Mathematics (Unity package): math.clamp, float3, quaternion.LookRotation and their conversions to UnityEngine types.
using System;

// Unity.Mathematics names its types in lower case (math, quaternion), which the compiler warns about.
#pragma warning disable CS8981

namespace Unity.Mathematics
{
    /// <summary>
    /// Lower-case math types: clamp, float3 and float4 holders, and a quaternion whose LookRotation
    /// delegates to UnityEngine.Quaternion, with implicit conversions between float3 and Vector3
    /// and from quaternion to Quaternion.
    /// </summary>
    public static class math
    {
        public static float clamp(float x, float a, float b)
        {
            return Math.Max(a, Math.Min(b, x));
        }
    }

    [Serializable]
    public struct float3
    {
        public float x;
        public float y;
        public float z;

        public float3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static implicit operator float3(UnityEngine.Vector3 v) => new float3(v.x, v.y, v.z);

        public static implicit operator UnityEngine.Vector3(float3 v) => new UnityEngine.Vector3(v.x, v.y, v.z);

        public override string ToString() => $"float3({x}f, {y}f, {z}f)";
    }

    [Serializable]
    public struct quaternion
    {
        public float4 value;

        public quaternion(float x, float y, float z, float w)
        {
            value = new float4(x, y, z, w);
        }

        public static quaternion LookRotation(float3 forward, float3 up)
        {
            UnityEngine.Quaternion q = UnityEngine.Quaternion.LookRotation(forward, up);
            return new quaternion(q.x, q.y, q.z, q.w);
        }

        public static implicit operator UnityEngine.Quaternion(quaternion q) => new UnityEngine.Quaternion(q.value.x, q.value.y, q.value.z, q.value.w);
    }

    [Serializable]
    public struct float4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public float4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }
}
