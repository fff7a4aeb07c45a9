// Stand-in for UnityEngine.RenderTexture (Unity engine): a texture with a size and settings and no pixels; nothing renders into it.
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        Default = 7,
        ARGBFloat = 11
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>The render texture ReadPixels reads from; kept, nothing else uses it.</summary>
        public static RenderTexture active { get; set; }

        public bool enableRandomWrite { get; set; }

        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }
    }
}
