// Stand-in for Sirenix Odin Inspector / Odin Serializer attributes (editor metadata only): empty attributes.
using System;

namespace Sirenix.OdinInspector
{
    public class RequiredAttribute : Attribute
    {
    }

    public class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string groupName)
        {
            GroupName = groupName;
        }

        public string GroupName { get; }
    }

    public class HideLabelAttribute : Attribute
    {
    }
}

namespace Sirenix.Serialization
{
    public class OdinSerializeAttribute : Attribute
    {
    }
}
