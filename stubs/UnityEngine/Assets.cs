// Stand-in for UnityEngine's asset types (Texture, Texture2D, Sprite, Material, Mesh, Font,
// AudioClip, ScriptableObject): plain objects holding what callers set. Texture2D.LoadImage reads the
// size of a PNG or JPEG.
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, ETC_RGB4 = 34 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color[Math.Max(0, width * height)];
        }

        public TextureFormat format { get; private set; }

        /// <summary>
        /// Reads only the width and height from a PNG header or a JPEG frame marker and resets
        /// every pixel to the default colour; Unity decodes the actual image into the texture.
        /// </summary>
        public bool LoadImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 24) return false;
            int w = 0, h = 0;
            if (bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                w = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
                h = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
            }
            else if (bytes[0] == 0xFF && bytes[1] == 0xD8)
            {
                for (int i = 2; i + 8 < bytes.Length;)
                {
                    if (bytes[i] != 0xFF) { i++; continue; }
                    int marker = bytes[i + 1];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        h = (bytes[i + 5] << 8) | bytes[i + 6];
                        w = (bytes[i + 7] << 8) | bytes[i + 8];
                        break;
                    }
                    i += 2 + ((bytes[i + 2] << 8) | bytes[i + 3]);
                }
            }
            else return false;
            width = w;
            height = h;
            pixels = new Color[Math.Max(0, w * h)];
            return true;
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }

        /// <summary>
        /// Does nothing here; Unity uploads the pixel changes to the graphics card.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name };
        }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public class Font : Object { }

    public class AudioClip : Object { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Wake(so);
            return so;
        }

        internal static void Wake(ScriptableObject so)
        {
            foreach (var message in new[] { "Awake", "OnEnable" })
            {
                var m = EngineLoop.Find(so.GetType(), message);
                if (m != null && m.GetParameters().Length == 0) EngineLoop.Invoke(so, m, new object[0]);
            }
        }
    }
}
