// Stand-in for Unity's UnityEngine.Texture, Texture2D, TextureFormat, RenderTexture (no Unity here): nothing is drawn.
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
    }

    public abstract class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        // RGBA bytes, rows bottom-up as Unity keeps them
        private readonly byte[] mPixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            // format and mipChain are ignored: pixels are always stored as RGBA, so an RGB24
            // texture encodes to an RGBA PNG, unlike in Unity.
            mPixels = new byte[width * height * 4];
        }

        // the screen is blank (nothing is drawn): the pixels read are opaque black
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = destX + x, py = destY + y;
                    if (px < 0 || py < 0 || px >= width || py >= height)
                    {
                        continue;
                    }
                    int i = (py * width + px) * 4;
                    mPixels[i] = mPixels[i + 1] = mPixels[i + 2] = 0;
                    mPixels[i + 3] = 255;
                }
            }
        }

        /// <summary>
        /// Unity uploads the pixels to the GPU here; this stub does nothing.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            // PNG rows run top-down
            byte[] flipped = new byte[mPixels.Length];
            int row = width * 4;
            for (int y = 0; y < height; y++)
            {
                System.Array.Copy(mPixels, y * row, flipped, (height - 1 - y) * row, row);
            }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(flipped, width, height, ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }
}
