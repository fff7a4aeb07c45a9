// Replacement for UnityEngine.ImageConversion (Unity engine): PNG encoding and decoding through BigGustave.
using System;
using BigGustave;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            Color32[] pixels = tex.GetPixels32();
            bool hasAlpha = tex.format != TextureFormat.RGB24;
            return Encode(pixels, tex.width, tex.height, hasAlpha);
        }

        /// <summary>
        /// Reads a PNG and resizes the texture to it. Other image data (JPG) is not understood:
        /// the texture is left as it is and false returned.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }

            Png png;
            try
            {
                png = Png.Open(data, new PngOpenerSettings());
            }
            catch (Exception)
            {
                return false;
            }

            int width = png.Width;
            int height = png.Height;
            TextureFormat format = tex.format;
            if (format != TextureFormat.RGB24 && format != TextureFormat.ARGB32 && format != TextureFormat.BGRA32)
            {
                format = TextureFormat.RGBA32;
            }
            tex.Reinitialize(width, height, format, false);

            Color32[] pixels = new Color32[width * height];
            for (int row = 0; row < height; row++)
            {
                // PNG rows start at the top, texture rows at the bottom.
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    Pixel p = png.GetPixel(x, row);
                    pixels[y * width + x] = new Color32(p.R, p.G, p.B, png.HasAlphaChannel ? p.A : (byte)255);
                }
            }
            tex.SetPixels32(pixels);
            tex.Apply(false, markNonReadable);
            return true;
        }

        /// <summary>
        /// Encodes raw pixel bytes (bottom row first, as GetRawTextureData gives them) of an 8-bit
        /// R, RG, RGB or RGBA format.
        /// </summary>
        public static byte[] EncodeArrayToPNG(byte[] array, GraphicsFormat format, uint width, uint height, uint rowBytes = 0)
        {
            int channels = Channels(format);
            int w = (int)width;
            int h = (int)height;
            int stride = rowBytes > 0 ? (int)rowBytes : w * channels;
            if (array == null || array.Length < stride * (h - 1) + w * channels)
            {
                throw new ArgumentException("EncodeArrayToPNG: the array is smaller than width x height of the format.");
            }

            Color32[] pixels = new Color32[w * h];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int o = y * stride + x * channels;
                    byte r = array[o];
                    byte g = channels > 1 ? array[o + 1] : r;
                    byte b = channels > 2 ? array[o + 2] : (channels > 1 ? (byte)0 : r);
                    byte a = channels > 3 ? array[o + 3] : (byte)255;
                    pixels[y * w + x] = new Color32(r, g, b, a);
                }
            }
            return Encode(pixels, w, h, channels > 3);
        }

        private static int Channels(GraphicsFormat format)
        {
            switch (format)
            {
                case GraphicsFormat.R8_SRGB:
                case GraphicsFormat.R8_UNorm:
                    return 1;
                case GraphicsFormat.R8G8_SRGB:
                case GraphicsFormat.R8G8_UNorm:
                    return 2;
                case GraphicsFormat.R8G8B8_SRGB:
                case GraphicsFormat.R8G8B8_UNorm:
                    return 3;
                case GraphicsFormat.R8G8B8A8_SRGB:
                case GraphicsFormat.R8G8B8A8_UNorm:
                    return 4;
                default:
                    // Any format other than these eight 8-bit ones throws here, while Unity's
                    // EncodeArrayToPNG also encodes 16-bit-per-channel formats.
                    throw new ArgumentException("EncodeArrayToPNG: unsupported graphics format " + format);
            }
        }

        private static byte[] Encode(Color32[] pixels, int width, int height, bool hasAlpha)
        {
            PngBuilder builder = PngBuilder.Create(width, height, hasAlpha);
            for (int y = 0; y < height; y++)
            {
                int row = height - 1 - y;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    builder.SetPixel(new Pixel(c.r, c.g, c.b, hasAlpha ? c.a : (byte)255, false), x, row);
                }
            }
            return builder.Save(new PngBuilder.SaveOptions());
        }
    }
}
