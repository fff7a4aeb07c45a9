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
        }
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
