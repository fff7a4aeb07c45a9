// Stand-in for UnityEngine.GL, Graphics and Gizmos (Unity engine): every call draws nothing.
namespace UnityEngine
{
    public static class GL
    {

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
        {
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Empty here, so dest keeps its pixels; Unity copies source into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

    }
}
