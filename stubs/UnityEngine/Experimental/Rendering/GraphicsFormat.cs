// Stand-in for UnityEngine.Experimental.Rendering.GraphicsFormat (Unity engine): the 8-bit formats the textures here use.
namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat
    {
        R8_SRGB = 1,
        R8G8_SRGB = 2,
        R8G8B8_SRGB = 3,
        R8G8B8A8_SRGB = 4,
        R8_UNorm = 5,
        R8G8_UNorm = 6,
        R8G8B8_UNorm = 7,
        R8G8B8A8_UNorm = 8
    }
}
