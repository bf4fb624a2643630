// Stand-in for Unity's assets (not the real engine): TextAsset, Texture/Texture2D (pixels kept in memory; PNG written
// and read by ImageConversion), Sprite, Shader, Material, MaterialPropertyBlock, Camera, Renderer, SpriteRenderer.
// Nothing is drawn: art is a blank placeholder with its name and size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes; this.name = name; }
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public byte[] bytes { get { return m_Bytes; } }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        internal Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The textureFormat and mipChain arguments are ignored here, while Unity keeps the format
        /// and builds the mip chain; every texture in this stub holds full RGBA colours.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Reinitialize(width, height);
        }

        public bool Reinitialize(int width, int height)
        {
            this.width = width; this.height = height;
            m_Pixels = Enumerable.Repeat(new Color(1f, 1f, 1f, 1f), Math.Max(0, width * height)).ToArray();
            return true;
        }
        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            m_Pixels = (Color[])colors.Clone();
        }
        /// <summary>
        /// Pixels outside the texture are dropped here, while Unity clamps or wraps such
        /// coordinates according to the texture's wrap mode.
        /// </summary>
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = c; }
        /// <summary>
        /// Apply does nothing in this stub, while Unity uploads the changed pixels to the GPU;
        /// SetPixel and SetPixels take effect at once here.
        /// </summary>
        public void Apply() { }
        /// <summary>Reads the screen: nothing is drawn here, so the pixels read are the screen's clear colour (black).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, new Color(0f, 0f, 0f, 1f));
        }
    }

    /// <summary>PNG in and out (8-bit RGBA); JPG is written as PNG, which LoadImage reads back the same.</summary>
    public static class ImageConversion
    {
        public static byte[] EncodeToJPG(this Texture2D tex) { return EncodeToPNG(tex); }
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            var raw = new MemoryStream();
            for (int y = tex.height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < tex.width; x++)
                {
                    var c = tex.m_Pixels[y * tex.width + x];
                    foreach (var v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f));
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, tex.width); BigEndian(ihdr, 4, tex.height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            try
            {
                // Only PNG is read here, while Unity's LoadImage also reads JPG. The image must be
                // 8 bits per channel, RGB or RGBA, and not interlaced; grey or palette PNGs give
                // false.
                if (data == null || data.Length < 33 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
                int pos = 8, w = 0, h = 0, type = 0;
                var idat = new MemoryStream();
                while (pos + 8 <= data.Length)
                {
                    int len = ReadBig(data, pos);
                    string kind = Encoding.ASCII.GetString(data, pos + 4, 4);
                    if (kind == "IHDR") { w = ReadBig(data, pos + 8); h = ReadBig(data, pos + 12); type = data[pos + 17]; if (data[pos + 16] != 8 || data[pos + 20] != 0) return false; }
                    if (kind == "IDAT") idat.Write(data, pos + 8, len);
                    pos += len + 12;
                }
                int bpp = type == 6 ? 4 : type == 2 ? 3 : 0;
                if (bpp == 0) return false;
                idat.Position = 0;
                var raw = new MemoryStream();
                using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
                var b = raw.ToArray();
                int stride = w * bpp;
                var prev = new byte[stride];
                tex.Reinitialize(w, h);
                for (int row = 0; row < h; row++)
                {
                    int f = b[row * (stride + 1)];
                    var line = new byte[stride];
                    Array.Copy(b, row * (stride + 1) + 1, line, 0, stride);
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= bpp ? line[i - bpp] : 0, up = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                        int p = a + up - c, pa = Math.Abs(p - a), pb = Math.Abs(p - up), pc = Math.Abs(p - c);
                        int pred = f == 1 ? a : f == 2 ? up : f == 3 ? (a + up) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? up : c) : 0;
                        line[i] = (byte)(line[i] + pred);
                    }
                    for (int x = 0; x < w; x++)
                        tex.m_Pixels[(h - 1 - row) * w + x] = new Color(line[x * bpp] / 255f, line[x * bpp + 1] / 255f, line[x * bpp + 2] / 255f, bpp == 4 ? line[x * bpp + 3] / 255f : 1f);
                    prev = line;
                }
                return true;
            }
            catch (Exception) { return false; }
        }

        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static int ReadBig(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }
        static void Chunk(Stream s, string kind, byte[] body)
        {
            var head = new byte[8];
            BigEndian(head, 0, body.Length);
            Encoding.ASCII.GetBytes(kind).CopyTo(head, 4);
            s.Write(head, 0, 8); s.Write(body, 0, body.Length);
            var crc = new byte[4];
            BigEndian(crc, 0, (int)Crc(head.Skip(4).Concat(body)));
            s.Write(crc, 0, 4);
        }
        static uint Crc(IEnumerable<byte> bytes)
        {
            uint c = 0xFFFFFFFF;
            foreach (var x in bytes)
            {
                c ^= x;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xFFFFFFFF;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// This always gives a new shader with the name asked for, while Unity gives null when no
        /// shader by that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    /// <summary>Keeps the values set on it; nothing is rendered.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var p in source.m_Values) m_Values[p.Key] = p.Value; }
        public void SetFloat(string n, float v) { m_Values[n] = v; }
        public float GetFloat(string n) { return m_Values.TryGetValue(n, out var v) && v is float f ? f : 0f; }
        public void SetTexture(string n, Texture v) { m_Values[n] = v; }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        internal void CopyTo(MaterialPropertyBlock o) { o.m_Values.Clear(); foreach (var p in m_Values) o.m_Values[p.Key] = p.Value; }
        public void SetFloat(string n, float v) { m_Values[n] = v; }
        public float GetFloat(string n) { return m_Values.TryGetValue(n, out var v) && v is float f ? f : 0f; }
        public void SetTexture(string n, Texture v) { m_Values[n] = v; }
        public void SetVector(string n, Vector4 v) { m_Values[n] = v; }
    }

    public class Renderer : Component
    {
        readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();
        public bool enabled = true;
        public int sortingOrder;
        public void GetPropertyBlock(MaterialPropertyBlock properties) { m_Block.CopyTo(properties); }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { properties.CopyTo(m_Block); }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic;
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;
        public Color backgroundColor = new Color(0f, 0f, 0f, 1f);

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        /// <summary>Outside rendering, the main camera.</summary>
        public static Camera current { get { return main; } }

        /// <summary>Viewport (0..1) to world, through the camera's projection at distance z.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = orthographic ? orthographicSize * 2f : 2f * v.z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float w = h * aspect;
            var local = new Vector3((v.x - 0.5f) * w, (v.y - 0.5f) * h, v.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class RenderTexture : Texture
    {
    }

    /// <summary>No shader runs: Blit gives the target the source's size.</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (source is Texture2D t && dest != null) { dest.width = t.width; dest.height = t.height; }
        }
    }
}
