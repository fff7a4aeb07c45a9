using System;
using UnityEngine;

namespace ExtraSaveType
{
    /// <summary>
    /// Save form of a Vector3: plain floats, because the saves go through BinaryFormatter and
    /// UnityEngine.Vector3 is not serializable there.
    /// </summary>
    [Serializable]
    public class SaveVector3
    {
        public float x;
        public float y;
        public float z;

        public SaveVector3()
        {
        }

        public SaveVector3(Vector3 vector)
        {
            Vector3 = vector;
        }

        public Vector3 Vector3
        {
            get => new Vector3(x, y, z);
            set
            {
                x = value.x;
                y = value.y;
                z = value.z;
            }
        }
    }
}
