// Stand-in for UnityEngine.Texture (Unity engine): the base of the textures, with their size.
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public abstract class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }

        public virtual GraphicsFormat graphicsFormat
        {
            get { return GraphicsFormat.R8G8B8A8_SRGB; }
        }

        public virtual bool isReadable
        {
            get { return false; }
        }
    }
}
