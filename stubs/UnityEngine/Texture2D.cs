// Replacement for UnityEngine.Texture2D (Unity engine): a readable texture with real 8-bit pixel storage.
using System;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private int _width;
        private int _height;
        private TextureFormat _format;
        private bool _readable = true;

        // Rows from the bottom, as in Unity: index = y * width + x. A clone made by Instantiate
        // (a memberwise copy) shares the array until it takes its own copy: the owner tells.
        private Color32[] _storage;
        private Texture2D _storageOwner;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false)
        {
        }

        /// <summary>
        /// The linear flag is ignored here, so graphicsFormat stays sRGB for colour formats, while
        /// Unity reports a UNorm format for a linear texture.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException($"Texture2D has out of range width / height: {width} x {height}");
            }
            _format = textureFormat;
            Allocate(width, height);
        }

        public override int width
        {
            get { return _width; }
            set { throw new NotSupportedException("Texture2D.width can not be set; use Reinitialize."); }
        }

        public override int height
        {
            get { return _height; }
            set { throw new NotSupportedException("Texture2D.height can not be set; use Reinitialize."); }
        }

        public TextureFormat format
        {
            get { return _format; }
        }

        public override bool isReadable
        {
            get { return _readable; }
        }

        public override GraphicsFormat graphicsFormat
        {
            get
            {
                switch (_format)
                {
                    case TextureFormat.RGB24:
                        return GraphicsFormat.R8G8B8_SRGB;
                    case TextureFormat.Alpha8:
                    case TextureFormat.R8:
                        return GraphicsFormat.R8_UNorm;
                    default:
                        return GraphicsFormat.R8G8B8A8_SRGB;
                }
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            EnsureReadable();
            Pixels[Index(x, y)] = Store(color);
        }

        public Color GetPixel(int x, int y)
        {
            EnsureReadable();
            return ToColor(Pixels[Index(x, y)]);
        }

        /// <summary>
        /// Bilinear sample at normalized coordinates, texel centres at (i + 0.5) / size, repeating
        /// outside 0..1.
        /// </summary>
        public Color GetPixelBilinear(float u, float v)
        {
            EnsureReadable();
            float x = u * _width - 0.5f;
            float y = v * _height - 0.5f;
            int x0 = (int)Math.Floor(x);
            int y0 = (int)Math.Floor(y);
            float fx = x - x0;
            float fy = y - y0;

            Color c00 = ToColor(Pixels[Index(x0, y0)]);
            Color c10 = ToColor(Pixels[Index(x0 + 1, y0)]);
            Color c01 = ToColor(Pixels[Index(x0, y0 + 1)]);
            Color c11 = ToColor(Pixels[Index(x0 + 1, y0 + 1)]);

            Color bottom = c00 * (1f - fx) + c10 * fx;
            Color top = c01 * (1f - fx) + c11 * fx;
            return bottom * (1f - fy) + top * fy;
        }

        public Color[] GetPixels()
        {
            EnsureReadable();
            Color[] result = new Color[Pixels.Length];
            for (int i = 0; i < Pixels.Length; i++)
            {
                result[i] = ToColor(Pixels[i]);
            }
            return result;
        }

        public Color32[] GetPixels32()
        {
            EnsureReadable();
            return (Color32[])Pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            EnsureReadable();
            CheckLength(colors == null ? -1 : colors.Length);
            for (int i = 0; i < Pixels.Length; i++)
            {
                Pixels[i] = Store(colors[i]);
            }
        }

        public void SetPixels32(Color32[] colors)
        {
            EnsureReadable();
            CheckLength(colors == null ? -1 : colors.Length);
            for (int i = 0; i < Pixels.Length; i++)
            {
                Pixels[i] = Store(colors[i]);
            }
        }

        /// <summary>
        /// Pixels are kept on the CPU only, so there is nothing to upload; makeNoLongerReadable
        /// is honoured.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
            if (makeNoLongerReadable)
            {
                _readable = false;
            }
        }

        /// <summary>
        /// Copies from RenderTexture.active on the GPU in Unity. Render textures hold no pixels
        /// here, so the texture is left as it is.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            EnsureReadable();
        }

        public bool Reinitialize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            _format = format;
            Allocate(width, height);
            return true;
        }

        /// <summary>
        /// The pixels in the texture's format, bottom row first: 3 bytes a pixel for RGB24, 1
        /// for Alpha8/R8, else 4 (RGBA; ARGB for ARGB32, BGRA for BGRA32).
        /// </summary>
        public byte[] GetRawTextureData()
        {
            // Only the full-size level is returned here, while Unity's raw data also holds every
            // mip level when the texture has a mip chain, as the (width, height) constructor
            // gives.
            int bytesPerPixel = BytesPerPixel(_format);
            byte[] data = new byte[Pixels.Length * bytesPerPixel];
            for (int i = 0; i < Pixels.Length; i++)
            {
                Color32 c = Pixels[i];
                int o = i * bytesPerPixel;
                switch (_format)
                {
                    case TextureFormat.RGB24:
                        data[o] = c.r;
                        data[o + 1] = c.g;
                        data[o + 2] = c.b;
                        break;
                    case TextureFormat.Alpha8:
                        data[o] = c.a;
                        break;
                    case TextureFormat.R8:
                        data[o] = c.r;
                        break;
                    case TextureFormat.ARGB32:
                        data[o] = c.a;
                        data[o + 1] = c.r;
                        data[o + 2] = c.g;
                        data[o + 3] = c.b;
                        break;
                    case TextureFormat.BGRA32:
                        data[o] = c.b;
                        data[o + 1] = c.g;
                        data[o + 2] = c.r;
                        data[o + 3] = c.a;
                        break;
                    default:
                        data[o] = c.r;
                        data[o + 1] = c.g;
                        data[o + 2] = c.b;
                        data[o + 3] = c.a;
                        break;
                }
            }
            return data;
        }

        /// <summary>
        /// Instantiate names its copy at once; the copy takes its own pixels there.
        /// </summary>
        internal override void SetObjectName(string value)
        {
            base.SetObjectName(value);
            EnsureOwnStorage();
        }

        private Color32[] Pixels
        {
            get
            {
                EnsureOwnStorage();
                return _storage;
            }
        }

        private void EnsureOwnStorage()
        {
            if (!ReferenceEquals(_storageOwner, this) && _storage != null)
            {
                _storage = (Color32[])_storage.Clone();
                _storageOwner = this;
            }
        }

        internal static int BytesPerPixel(TextureFormat format)
        {
            switch (format)
            {
                case TextureFormat.RGB24:
                    return 3;
                case TextureFormat.Alpha8:
                case TextureFormat.R8:
                    return 1;
                default:
                    return 4;
            }
        }

        internal static Color32 ToColor32(Color color)
        {
            return new Color32(ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a));
        }

        internal static Color ToColor(Color32 color)
        {
            return new Color(color.r / 255f, color.g / 255f, color.b / 255f, color.a / 255f);
        }

        private static byte ToByte(float value)
        {
            if (float.IsNaN(value) || value <= 0f)
            {
                return 0;
            }
            if (value >= 1f)
            {
                return 255;
            }
            return (byte)Math.Round(value * 255f);
        }

        private void Allocate(int width, int height)
        {
            _width = width;
            _height = height;
            _storage = new Color32[width * height];
            _storageOwner = this;
            if (_format == TextureFormat.RGB24)
            {
                for (int i = 0; i < _storage.Length; i++)
                {
                    _storage[i] = new Color32(0, 0, 0, 255);
                }
            }
        }

        /// <summary>
        /// Formats without all four channels keep only what they store: RGB24 has an opaque
        /// alpha, Alpha8 white colour, R8 no green or blue.
        /// </summary>
        private Color32 Store(Color color)
        {
            return Store(ToColor32(color));
        }

        private Color32 Store(Color32 c)
        {
            switch (_format)
            {
                case TextureFormat.RGB24:
                    return new Color32(c.r, c.g, c.b, 255);
                case TextureFormat.Alpha8:
                    return new Color32(255, 255, 255, c.a);
                case TextureFormat.R8:
                    return new Color32(c.r, 0, 0, 255);
                default:
                    return c;
            }
        }

        /// <summary>
        /// Coordinates outside the texture repeat, as with Unity's default wrap mode.
        /// </summary>
        private int Index(int x, int y)
        {
            x %= _width;
            if (x < 0)
            {
                x += _width;
            }
            y %= _height;
            if (y < 0)
            {
                y += _height;
            }
            return y * _width + x;
        }

        private void CheckLength(int length)
        {
            if (length < Pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
        }

        private void EnsureReadable()
        {
            if (!_readable)
            {
                // Unity throws a UnityException for an unreadable texture, while this stub throws
                // InvalidOperationException.
                throw new InvalidOperationException($"Texture '{name}' is not readable, the memory for it is not accessible from scripts.");
            }
        }
    }
}
