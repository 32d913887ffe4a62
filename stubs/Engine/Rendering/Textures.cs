// Engine stand-in: textures (Texture2D keeps real pixels, encodes and decodes PNG), render and camera textures, sprites.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point = 0, Bilinear = 1 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    // Pixels are kept 8 bits a channel, row by row from the bottom-left corner, as the engine orders them.
    public class Texture2D : Texture
    {
        Color32[] m_Pixels;
        int m_Width, m_Height;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// mipChain and linear are ignored here, so no mip levels are made and colours are kept as
        /// given, whereas in Unity they decide whether the texture has mipmaps and whether it is
        /// sampled without sRGB conversion.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            format = textureFormat;
            Allocate(width, height);
            Fill(new Color32(255, 255, 255, 255));
        }

        public TextureFormat format { get; private set; }
        public override int width { get { return m_Width; } set { throw new NotSupportedException("A Texture2D's width cannot be set"); } }
        public override int height { get { return m_Height; } set { throw new NotSupportedException("A Texture2D's height cannot be set"); } }

        void Allocate(int w, int h)
        {
            if (w < 0 || h < 0) throw new ArgumentException("Texture size must not be negative");
            m_Width = w; m_Height = h;
            m_Pixels = new Color32[w * h];
        }
        void Fill(Color32 c) { for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = c; }

        // What a pixel keeps once stored in this format.
        Color32 Store(Color32 c)
        {
            if (format == TextureFormat.RGB24) c.a = 255;
            else if (format == TextureFormat.Alpha8) { c.r = c.g = c.b = 255; }
            return c;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = Store(color);
        }

        public Color[] GetPixels() { return GetPixels(0, 0, m_Width, m_Height); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            Color[] result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = m_Pixels[(y + j) * m_Width + x + i];
            return result;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("SetPixels: the array holds fewer pixels than the block (" + (colors == null ? 0 : colors.Length) + " < " + blockWidth * blockHeight + ")");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    m_Pixels[(y + j) * m_Width + x + i] = Store(colors[j * blockWidth + i]);
        }

        void CheckBlock(int x, int y, int w, int h)
        {
            if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > m_Width || y + h > m_Height)
                throw new ArgumentException("Texture2D: the block (" + x + ", " + y + ", " + w + ", " + h + ") is outside the " + m_Width + "x" + m_Height + " texture");
        }

        // Uploading to the GPU: nothing to do here, the pixels are already where they are read from.
        public void Apply() { }

        // Copies a block of the active render texture (which holds no drawing: black) to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture rt = RenderTexture.active;
            int srcW = rt != null ? rt.width : Screen.width, srcH = rt != null ? rt.height : Screen.height;
            int w = (int)source.width, h = (int)source.height;
            if (source.x < 0 || source.y < 0 || source.x + w > srcW || source.y + h > srcH)
                Debug.LogError("Trying to read pixel out of bounds");
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                    SetPixel(destX + i, destY + j, Color.black);
        }

        // Raw bytes in the texture's own layout (one byte a channel, in the format's channel order).
        public byte[] GetRawTextureData()
        {
            int n = BytesPerPixel();
            byte[] data = new byte[m_Pixels.Length * n];
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                Color32 c = m_Pixels[i];
                int o = i * n;
                switch (format)
                {
                    case TextureFormat.Alpha8: data[o] = c.a; break;
                    case TextureFormat.RGB24: data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; break;
                    case TextureFormat.ARGB32: data[o] = c.a; data[o + 1] = c.r; data[o + 2] = c.g; data[o + 3] = c.b; break;
                    default: data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; data[o + 3] = c.a; break;
                }
            }
            return data;
        }

        public void LoadRawTextureData(byte[] data)
        {
            int n = BytesPerPixel();
            if (data == null || data.Length < m_Pixels.Length * n) throw new ArgumentException("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                int o = i * n;
                Color32 c;
                switch (format)
                {
                    case TextureFormat.Alpha8: c = new Color32(255, 255, 255, data[o]); break;
                    case TextureFormat.RGB24: c = new Color32(data[o], data[o + 1], data[o + 2], 255); break;
                    case TextureFormat.ARGB32: c = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]); break;
                    default: c = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]); break;
                }
                m_Pixels[i] = c;
            }
        }

        int BytesPerPixel()
        {
            switch (format)
            {
                case TextureFormat.Alpha8: return 1;
                case TextureFormat.RGB24: return 3;
                default: return 4;
            }
        }

        // ---- PNG: written as 8-bit RGBA; read back (as written) into an RGBA32 texture of the image's size.
        public byte[] EncodeToPNG() { return Png.Encode(m_Width, m_Height, m_Pixels); }

        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        /// <summary>
        /// Unity loads any PNG or JPG here, but this stub takes only 8-bit RGBA PNGs with
        /// unfiltered, non-interlaced rows and gives false for other data; markNonReadable is
        /// ignored, so the pixels stay readable.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w, h;
            Color32[] pixels = Png.Decode(data, out w, out h);
            if (pixels == null) return false;
            format = TextureFormat.RGBA32;
            m_Width = w; m_Height = h;
            m_Pixels = pixels;
            return true;
        }
    }

    // A small PNG writer and reader over zlib (System.IO.Compression).
    static class Png
    {
        static readonly byte[] s_Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] s_Crc;

        public static byte[] Encode(int w, int h, Color32[] pixels)
        {
            MemoryStream raw = new MemoryStream();
            for (int row = h - 1; row >= 0; row--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[row * w + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);

            MemoryStream png = new MemoryStream();
            png.Write(s_Signature, 0, 8);
            byte[] header = new byte[13];
            PutInt(header, 0, w); PutInt(header, 4, h);
            header[8] = 8; header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] buf = new byte[12 + data.Length];
            PutInt(buf, 0, data.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, buf, 8, data.Length);
            PutInt(buf, 8 + data.Length, (int)Crc(buf, 4, 4 + data.Length));
            s.Write(buf, 0, buf.Length);
        }

        static void PutInt(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static int GetInt(byte[] b, int o) { return (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3]; }

        static uint Crc(byte[] b, int offset, int count)
        {
            if (s_Crc == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_Crc = table;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++) crc = s_Crc[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        // Returns null when the data is not a PNG as Encode writes it (8-bit RGBA, rows unfiltered).
        public static Color32[] Decode(byte[] data, out int w, out int h)
        {
            w = h = 0;
            if (data == null || data.Length < 8) return null;
            for (int i = 0; i < 8; i++) if (data[i] != s_Signature[i]) return null;
            int depth = 0, type = 0, interlace = 0;
            MemoryStream idat = new MemoryStream();
            try
            {
                int pos = 8;
                while (pos + 8 <= data.Length)
                {
                    int len = GetInt(data, pos);
                    string name = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                    int body = pos + 8;
                    if (len < 0 || body + len > data.Length) return null;
                    if (name == "IHDR") { w = GetInt(data, body); h = GetInt(data, body + 4); depth = data[body + 8]; type = data[body + 9]; interlace = data[body + 12]; }
                    else if (name == "IDAT") idat.Write(data, body, len);
                    else if (name == "IEND") break;
                    pos = body + len + 4;
                }
                if (w <= 0 || h <= 0 || depth != 8 || type != 6 || interlace != 0) return null;
                int stride = w * 4;

                idat.Position = 0;
                byte[] raw = new byte[(stride + 1) * h];
                using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    int read = 0, n;
                    while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0) read += n;
                    if (read < raw.Length) return null;
                }

                Color32[] pixels = new Color32[w * h];
                for (int row = 0; row < h; row++)
                {
                    int o = row * (stride + 1);
                    if (raw[o++] != 0) return null;
                    int outRow = h - 1 - row;
                    for (int x = 0; x < w; x++, o += 4)
                        pixels[outRow * w + x] = new Color32(raw[o], raw[o + 1], raw[o + 2], raw[o + 3]);
                }
                return pixels;
            }
            catch (InvalidDataException) { return null; }
            catch (IndexOutOfRangeException) { return null; }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
    }

    // No camera is attached: the texture stays at the engine's 16x16 stand-by size and black.
    public class WebCamTexture : Texture
    {
        public WebCamTexture() { width = 16; height = 16; }

        public void Play() { }
        public void Stop() { }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] result = new Color[Math.Max(0, blockWidth) * Math.Max(0, blockHeight)];
            for (int i = 0; i < result.Length; i++) result[i] = Color.black;
            return result;
        }
    }

    public class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;
        float m_PixelsPerUnit;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) return null;
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
                throw new ArgumentException("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
            Sprite s = new Sprite();
            s.m_Texture = texture; s.m_Rect = rect; s.m_Pivot = pivot; s.m_PixelsPerUnit = pixelsPerUnit;
            return s;
        }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        // In the sprite's local units: the rectangle scaled by 1/pixelsPerUnit, placed around the pivot.
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f);
                Vector3 center = new Vector3((0.5f - m_Pivot.x) * size.x, (0.5f - m_Pivot.y) * size.y, 0f);
                return new Bounds(center, size);
            }
        }
    }
}
