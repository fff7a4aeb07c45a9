using System;
using UnityEngine;

namespace ExtraSaveType
{
    /// <summary>
    /// Save form of a Quaternion, stored as plain floats for BinaryFormatter. A new one holds the
    /// identity rotation.
    /// </summary>
    [Serializable]
    public class SaveQuaternion
    {
        public float x;
        public float y;
        public float z;
        public float w = 1f;

        public SaveQuaternion()
        {
        }

        public SaveQuaternion(Quaternion quaternion)
        {
            Quaternion = quaternion;
        }

        public Quaternion Quaternion
        {
            get => new Quaternion(x, y, z, w);
            set
            {
                x = value.x;
                y = value.y;
                z = value.z;
                w = value.w;
            }
        }
    }
}
