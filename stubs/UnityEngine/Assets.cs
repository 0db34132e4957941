// Stand-in for Unity's asset objects: TextAsset (text), Texture and Texture2D (size and pixels
// kept; LoadImage keeps the bytes and reads a PNG's or JPEG's size; EncodeToPNG gives those bytes back
// when the pixels were not changed, else a real PNG of the pixels), AudioClip (name).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_text = text ?? ""; }
        public string text => m_text;
        public override string ToString() => m_text;
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object
    {
        protected int m_width, m_height;
        public virtual int width { get => m_width; set => m_width = value; }
        public virtual int height { get => m_height; set => m_height = value; }
        protected Texture() { }
    }

    public class Texture2D : Texture
    {
        Color32[] m_pixels;
        byte[] m_loaded;     // bytes given to LoadImage, while the pixels are unchanged

        public Texture2D(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        /// <summary>
        /// The format and mip-chain arguments are ignored and not kept, unlike Unity, where the
        /// texture takes that format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        Texture2D() { }

        Color32[] Pixels()
        {
            int n = Math.Max(0, m_width * m_height);
            if (m_pixels == null || m_pixels.Length != n) m_pixels = new Color32[n];
            return m_pixels;
        }

        public Color32[] GetPixels32() => (Color32[])Pixels().Clone();

        public void SetPixels32(Color32[] colors)
        {
            // An array of the wrong length is copied only as far as both lengths allow, with no
            // error, while Unity reports an error when the array length is not width times height.
            Array.Copy(colors, Pixels(), Math.Min(colors.Length, Pixels().Length));
            m_loaded = null;
        }

        /// <summary>Nothing is rendered: the read area stays as it was (blank).</summary>
        public void ReadPixels(Rect source, int destX, int destY) { m_loaded = null; }

        /// <summary>
        /// Apply does nothing here, while in Unity it uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        /// <summary>Keeps the bytes; the size is read from a PNG or JPEG header. False for empty/unknown data.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            if (!ReadSize(data, out int w, out int h))
            {
                // Unity shows an unreadable image as an 8x8 question-mark texture.
                m_width = m_height = 8;
                m_pixels = null;
                m_loaded = null;
                return false;
            }
            m_width = w;
            m_height = h;
            // The bytes are never decoded, and the pixel buffer is cleared. GetPixels32 then gives
            // width times height blank colors rather than the image, unlike Unity, which decodes
            // the data into the texture's pixels.
            m_pixels = null;
            m_loaded = (byte[])data.Clone();
            return true;
        }

        static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        public byte[] EncodeToPNG() => m_loaded != null ? (byte[])m_loaded.Clone() : Png.Encode(m_width, m_height, Pixels());
    }

    /// <summary>A plain RGBA PNG writer (no filtering).</summary>
    static class Png
    {
        static uint[] s_crc;

        static uint Crc(byte[] buf, int start, int len)
        {
            if (s_crc == null)
            {
                s_crc = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    s_crc[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = start; i < start + len; i++) crc = s_crc[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[data.Length + 4];
            Encoding.ASCII.GetBytes(type, 0, 4, buf, 0);
            Array.Copy(data, 0, buf, 4, data.Length);
            WriteInt(s, data.Length);
            s.Write(buf, 0, buf.Length);
            WriteInt(s, (int)Crc(buf, 0, buf.Length));
        }

        static void WriteInt(Stream s, int v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }

        internal static byte[] Encode(int width, int height, Color32[] pixels)
        {
            var output = new MemoryStream();
            output.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            var ihdr = new MemoryStream();
            WriteInt(ihdr, width);
            WriteInt(ihdr, height);
            ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(output, "IHDR", ihdr.ToArray());
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = height - 1; y >= 0; y--)      // Unity's rows go bottom-up; PNG's top-down
                {
                    z.WriteByte(0);
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        z.WriteByte(c.r); z.WriteByte(c.g); z.WriteByte(c.b); z.WriteByte(c.a);
                    }
                }
            Chunk(output, "IDAT", raw.ToArray());
            Chunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }
    }

    public class AudioClip : Object
    {
        AudioClip() { }

        /// <summary>
        /// Only the name is kept. The length, channel, frequency and stream arguments are ignored,
        /// so this clip holds no samples, channels or frequency, unlike Unity's AudioClip.Create.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name
            };
        }
    }
}
