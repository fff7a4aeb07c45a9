// Stand-in for third-party and engine namespaces that src/ imports with `using` but takes nothing from
// (Sirenix.Utilities, NaughtyAttributes, Pathfinding, Animancer, RenderHeads.Media.AVProVideo,
// StarterAssets, UnityEditor, Knife.Dimension_Switch.Scripts, DG.Tweening.Plugins, UnityEngine.Playables,
// UnityEngine.U2D).
// A namespace only exists in a referenced assembly when a type lives in it, so each gets one
// internal placeholder class and nothing else.

namespace Sirenix.Utilities
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace NaughtyAttributes
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Pathfinding
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Animancer
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace RenderHeads.Media.AVProVideo
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace StarterAssets
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEditor
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Knife.Dimension_Switch.Scripts
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace DG.Tweening.Plugins
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Playables
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.U2D
{
    internal static class NamespacePlaceholder
    {
    }
}
