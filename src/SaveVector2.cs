using System;
using UnityEngine;

namespace ExtraSaveType
{
    /// <summary>
    /// Save form of a Vector2, stored as plain floats for BinaryFormatter.
    /// </summary>
    [Serializable]
    public class SaveVector2
    {
        public float x;
        public float y;

        public SaveVector2()
        {
        }

        public SaveVector2(Vector2 vector)
        {
            Vector2 = vector;
        }

        public Vector2 Vector2
        {
            get => new Vector2(x, y);
            set
            {
                x = value.x;
                y = value.y;
            }
        }
    }
}
