// Stand-in for UnityEngine.Rendering.ShadowCastingMode and friends (Unity engine): plain enums.
namespace UnityEngine.Rendering
{
}
