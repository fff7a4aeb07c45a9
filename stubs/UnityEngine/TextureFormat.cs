// Stand-in for UnityEngine.TextureFormat (Unity engine): the texture pixel formats.
namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        BGRA32 = 14,
        RGBAFloat = 20,
        R8 = 63
    }
}
