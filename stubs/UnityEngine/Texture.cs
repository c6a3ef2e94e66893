/*
 * Engine stand-in: textures with real pixels (RGBA bytes, row 0 at the bottom as in Unity), sprites,
 * render textures and Resources, which reads PNG files under a root folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private readonly byte[] pixels;
        private readonly bool opaque;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The mipChain flag is ignored and only RGB24 changes anything, by forcing alpha to 255;
        /// Unity builds mipmap levels when the flag is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            opaque = textureFormat == TextureFormat.RGB24;
            pixels = new byte[width * height * 4];
        }

        public Color GetPixel(int x, int y)
        {
            // Always clamps, where Unity clamps or repeats according to the texture's wrap mode.
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            int i = (y * width + x) * 4;
            return new Color(pixels[i] / 255f, pixels[i + 1] / 255f, pixels[i + 2] / 255f, pixels[i + 3] / 255f);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
                return;
            int i = (y * width + x) * 4;
            pixels[i] = ToByte(color.r);
            pixels[i + 1] = ToByte(color.g);
            pixels[i + 2] = ToByte(color.b);
            pixels[i + 3] = opaque ? (byte)255 : ToByte(color.a);
        }

        private static byte ToByte(float channel)
        {
            return (byte)Math.Round(Mathf.Clamp01(channel) * 255f);
        }

        /// <summary>
        /// Fills a block from colors, row by row; like Unity, a block that leaves the texture
        /// throws.
        /// </summary>
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture2D.SetPixels: texture rectangle is out of bounds (" + x + "," + y + "," + blockWidth + "," + blockHeight + ")");
            if (colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Texture2D.SetPixels: array size must be at least width*height");
            for (int row = 0; row < blockHeight; row++)
                for (int column = 0; column < blockWidth; column++)
                    SetPixel(x + column, y + row, colors[row * blockWidth + column]);
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, width, height, colors);
        }

        /// <summary>
        /// Does nothing: GetPixel reads the same bytes that SetPixel wrote, whereas Unity needs
        /// Apply before changes reach the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            // With no active render texture this stub writes black, where Unity reads from the
            // screen.
            RenderTexture from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, from == null ? Color.black : from.pixels.GetPixel((int)source.x + x, (int)source.y + y));
        }

        /// <summary>
        /// The pixels top row first, as image files hold them.
        /// </summary>
        private byte[] TopDown(int components)
        {
            byte[] data = new byte[width * height * components];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    for (int c = 0; c < components; c++)
                        data[((height - 1 - y) * width + x) * components + c] = pixels[(y * width + x) * 4 + c];
            return data;
        }

        public byte[] EncodeToJPG(int quality)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(TopDown(3), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, quality);
                return stream.ToArray();
            }
        }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(TopDown(4), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        internal static Texture2D FromPng(byte[] file)
        {
            ImageResult image = ImageResult.FromMemory(file, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            Texture2D texture = new Texture2D(image.Width, image.Height);
            for (int y = 0; y < image.Height; y++)
                Array.Copy(image.Data, (image.Height - 1 - y) * image.Width * 4, texture.pixels, y * image.Width * 4, image.Width * 4);
            return texture;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// Only the texture is kept: nothing draws the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    /// <summary>
    /// No renderer draws into it, so its pixels stay as they were made: black.
    /// </summary>
    public class RenderTexture : Texture
    {
        internal readonly Texture2D pixels;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            pixels = new Texture2D(width, height, TextureFormat.RGB24, false);
        }

        public static RenderTexture active { get; set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// The folder that Load reads from; the host may point it elsewhere.
        /// </summary>
        public static string root = Path.Combine("Assets", "Resources");

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>
        /// The texture in root/path.png, or null when there is none. A path loaded before and not
        /// unloaded gives the same object.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (loaded.TryGetValue(path, out Object cached))
                return cached;
            string file = Path.Combine(root, path + ".png");
            // Only PNG files load, and only as Texture2D; asking for another type gives null,
            // where Unity loads any kind of asset.
            if (!systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) || !File.Exists(file))
                return null;
            Texture2D texture = Texture2D.FromPng(File.ReadAllBytes(file));
            texture.name = Path.GetFileName(path);
            loaded[path] = texture;
            return texture;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> entry in loaded)
                if (entry.Value == assetToUnload)
                {
                    loaded.Remove(entry.Key);
                    return;
                }
        }

        /// <summary>
        /// Does nothing and returns nothing, where Unity frees unreferenced assets and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }

        internal static void Reset()
        {
            loaded.Clear();
        }
    }
}
