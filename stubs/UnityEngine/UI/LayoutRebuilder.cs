// Stand-in for UnityEngine.UI.LayoutRebuilder (Unity UI): layout is not computed here, so rebuilding does nothing.
namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
