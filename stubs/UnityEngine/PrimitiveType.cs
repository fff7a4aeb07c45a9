// Stand-in for UnityEngine.PrimitiveType (Unity engine): the built-in primitive shapes.
namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere = 0
    }
}
