// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute (Unity engine): keeps the old field name
// (Resources' JSON loader accepts it).
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
            this.oldName = oldName;
        }

        public string oldName { get; }
    }
}
