// Stand-in for UnityEngine (core): textures with real pixels (Texture2D decodes with StbImageSharp
// and encodes PNG with StbImageWriteSharp; rows are stored bottom-up as in Unity), RenderTexture
// and Graphics.Blit, Sprite, Material, and the assets Font and AudioClip. WebCamTexture exists but
// no camera does (WebCamTexture.devices is empty).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w;
        internal int h;
        /// <summary>Row-major, row 0 at the bottom.</summary>
        internal Color[] pixels;

        internal Texture(int width, int height)
        {
            Resize(width, height);
        }

        public int width => w;

        public int height => h;

        internal void Resize(int width, int height)
        {
            w = Math.Max(0, width);
            h = Math.Max(0, height);
            pixels = new Color[w * h];
        }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height)
        {
        }

        /// <summary>Decodes PNG/JPG/etc. bytes and takes the image's size; false if they don't decode.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
                return false;
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (image == null)
                return false;
            Resize(image.Width, image.Height);
            for (int y = 0; y < h; y++)
            {
                int src = (h - 1 - y) * w * 4;
                for (int x = 0; x < w; x++, src += 4)
                    pixels[y * w + x] = new Color(image.Data[src] / 255f, image.Data[src + 1] / 255f, image.Data[src + 2] / 255f, image.Data[src + 3] / 255f);
            }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            byte[] rgba = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
            {
                int dst = (h - 1 - y) * w * 4;
                for (int x = 0; x < w; x++, dst += 4)
                {
                    Color c = pixels[y * w + x];
                    rgba[dst] = ToByte(c.r);
                    rgba[dst + 1] = ToByte(c.g);
                    rgba[dst + 2] = ToByte(c.b);
                    rgba[dst + 3] = ToByte(c.a);
                }
            }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(rgba, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + "," + y + " " + blockWidth + "x" + blockHeight + " in " + w + "x" + h + ")");
            Color[] block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(pixels, (y + row) * w + x, block, row * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != w * h)
                throw new ArgumentException("SetPixels: the array has to hold width * height colors.");
            Array.Copy(colors, pixels, colors.Length);
        }

        /// <summary>Pixels live on the CPU side only, so there is nothing to upload.</summary>
        public void Apply()
        {
        }

        /// <summary>Copies the source rectangle of RenderTexture.active to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            // Unity reads from the screen's frame buffer when no RenderTexture is active; here
            // that case throws.
            if (ReferenceEquals(rt, null))
                throw new InvalidOperationException("ReadPixels needs an active RenderTexture.");
            int sx = (int)source.xMin, sy = (int)source.yMin;
            for (int row = 0; row < (int)source.height; row++)
            {
                for (int col = 0; col < (int)source.width; col++)
                {
                    int rx = sx + col, ry = sy + row, tx = destX + col, ty = destY + row;
                    // Pixels outside either texture are skipped silently, while Unity logs an
                    // error when the rectangle reads out of bounds.
                    if (rx >= 0 && ry >= 0 && rx < rt.w && ry < rt.h && tx >= 0 && ty >= 0 && tx < w && ty < h)
                        pixels[ty * w + tx] = rt.pixels[ry * rt.w + rx];
                }
            }
        }

        private static byte ToByte(float f)
        {
            return (byte)Math.Round(Math.Max(0f, Math.Min(1f, f)) * 255f);
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
    }

    public enum RenderTextureReadWrite
    {
        sRGB = 2,
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture(int width, int height) : base(width, height)
        {
        }

        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            // The depth, format and color-space arguments are ignored and a new texture is made on
            // each call; Unity hands out textures from a pool that ReleaseTemporary returns them
            // to, while here ReleaseTemporary does nothing.
            return new RenderTexture(width, height);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public static class Graphics
    {
        /// <summary>Copies source into dest, scaled to dest's size (nearest pixel).</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            for (int y = 0; y < dest.h; y++)
            {
                for (int x = 0; x < dest.w; x++)
                {
                    if (source.w == 0 || source.h == 0)
                    {
                        dest.pixels[y * dest.w + x] = default(Color);
                        continue;
                    }
                    // Nearest-pixel sampling; Unity filters with the source's filter mode,
                    // bilinear by default, so scaled results differ from Unity's.
                    int sx = Math.Min(source.w - 1, x * source.w / dest.w);
                    int sy = Math.Min(source.h - 1, y * source.h / dest.h);
                    dest.pixels[y * dest.w + x] = source.pixels[sy * source.w + sx];
                }
            }
        }
    }

    public sealed class Sprite : Object
    {
        internal Texture2D texture;
        internal Rect rect;
        internal Vector2 pivot;

        private Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }

        /// <summary>The blank sprite that stands for one set in a prefab or scene.</summary>
        internal static Sprite Blank()
        {
            Texture2D tex = new Texture2D(2, 2);
            return Create(tex, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        }
    }

    public class Material : Object
    {
        internal Material()
        {
        }

        public Texture mainTexture { get; set; }
    }

    public class Font : Object
    {
        internal Font()
        {
        }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    public struct WebCamDevice
    {
    }

    /// <summary>No camera is present: the texture stays blank at 16x16, as Unity's does before a
    /// camera delivers frames.</summary>
    public sealed class WebCamTexture : Texture
    {
        public WebCamTexture() : base(16, 16)
        {
        }

        public static WebCamDevice[] devices => new WebCamDevice[0];

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }
    }
}
