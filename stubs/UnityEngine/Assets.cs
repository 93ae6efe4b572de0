// Stand-ins for the art assets the scripts hold: Material, Sprite, Texture, Texture2D (with the
// pixel calls Utility uses), TextAsset. Views make placeholders with the public constructors.
using System;

namespace UnityEngine
{
    public sealed class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        System.Collections.Generic.Dictionary<string, float> floats = new System.Collections.Generic.Dictionary<string, float>();

        public Material(string name)
        {
            this.name = name;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        internal override Object Copy()
        {
            Material m = (Material)base.Copy();
            m.floats = new System.Collections.Generic.Dictionary<string, float>(floats);
            return m;
        }
    }

    /// <summary>
    /// Unity's Sprite has no public constructor and is made with Sprite.Create; this stub's
    /// constructor only sets the name.
    /// </summary>
    public sealed class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }

        public virtual int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public sealed class Texture2D : Texture
    {
        readonly Color[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color[Math.Max(0, width * height)];
        }

        public TextureFormat format { get; private set; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                pixels[y * width + x] = color;
            }
        }

        Color Pixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        // Bilinear sample at normalized coordinates (texel centres at (i + 0.5) / size).
        public Color GetPixelBilinear(float u, float v)
        {
            if (pixels.Length == 0)
            {
                return Color.black;
            }
            float fx = u * width - 0.5f;
            float fy = v * height - 0.5f;
            int x0 = (int)Math.Floor(fx);
            int y0 = (int)Math.Floor(fy);
            float tx = fx - x0;
            float ty = fy - y0;
            Color a = Color.LerpUnclamped(Pixel(x0, y0), Pixel(x0 + 1, y0), tx);
            Color b = Color.LerpUnclamped(Pixel(x0, y0 + 1), Pixel(x0 + 1, y0 + 1), tx);
            return Color.LerpUnclamped(a, b, ty);
        }

        // Uploads to the GPU in Unity; there is none here.
        public void Apply()
        {
        }
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }
}
