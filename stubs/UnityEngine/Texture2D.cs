// Stand-in for Unity: Texture2D, an image in memory (pixels kept as Color32, allocated on first pixel access; nothing is drawn).
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        TextureFormat m_format;
        bool m_mipmap;
        Color32[] m_pixels;
        int m_pixelsOwner;   // id of the texture the array belongs to (a copy made by Instantiate takes its own)

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_width = width;
            m_height = height;
            m_format = format;
            m_mipmap = mipmap;
            name = "";
        }

        public TextureFormat format { get { return m_format; } }
        public int mipmapCount { get { return m_mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(m_width, m_height)), 2)) : 1; } }

        Color32[] Pixels
        {
            get
            {
                int count = Math.Max(0, m_width) * Math.Max(0, m_height);
                if (m_pixels == null || m_pixels.Length != count)
                {
                    m_pixels = new Color32[count];
                    m_pixelsOwner = GetInstanceID();
                }
                else if (m_pixelsOwner != GetInstanceID())
                {
                    m_pixels = (Color32[])m_pixels.Clone();
                    m_pixelsOwner = GetInstanceID();
                }
                return m_pixels;
            }
        }

        int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Clamp)
                return v < 0 ? 0 : (v >= size ? size - 1 : v);
            v %= size;
            return v < 0 ? v + size : v;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (m_width <= 0 || m_height <= 0) return;
            Pixels[Wrap(y, m_height) * m_width + Wrap(x, m_width)] = color;
        }

        public Color GetPixel(int x, int y)
        {
            if (m_width <= 0 || m_height <= 0) return new Color(0f, 0f, 0f, 0f);
            return Pixels[Wrap(y, m_height) * m_width + Wrap(x, m_width)];
        }

        public Color[] GetPixels()
        {
            Color32[] src = Pixels;
            Color[] result = new Color[src.Length];
            for (int i = 0; i < src.Length; i++) result[i] = src[i];
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            Color32[] dst = Pixels;
            if (colors == null || colors.Length != dst.Length)
                throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < dst.Length; i++) dst[i] = colors[i];
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])Pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            Color32[] dst = Pixels;
            if (colors == null || colors.Length != dst.Length)
                throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, dst, dst.Length);
        }

        // Uploads to the GPU in Unity; nothing to do here.
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// The three Apply overloads do nothing in this stub, so the pixels stay readable even when
        /// makeNoLongerReadable is true. In Unity that flag frees the CPU copy, and later GetPixels
        /// calls throw.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            m_width = width;
            m_height = height;
            m_format = format;
            m_mipmap = hasMipMap;
            m_pixels = null;
            return true;
        }

        public bool Resize(int width, int height)
        {
            return Resize(width, height, m_format, m_mipmap);
        }

        // Takes the image size from a PNG or JPEG header; the pixels stay blank.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            TextureFormat fmt;
            // Bytes that are neither PNG nor JPEG give false here and leave the size, format and
            // pixels as they were. Unity instead replaces the texture with its small red
            // question-mark image.
            if (!ReadImageSize(data, out w, out h, out fmt))
                return false;
            Resize(w, h, fmt, m_mipmap);
            return true;
        }

        internal static bool ReadImageSize(byte[] data, out int width, out int height, out TextureFormat format)
        {
            width = 0;
            height = 0;
            format = TextureFormat.ARGB32;
            if (data == null) return false;
            // PNG: 8-byte signature, then the IHDR chunk (length, "IHDR", width, height; big-endian).
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47
                && data[12] == 'I' && data[13] == 'H' && data[14] == 'D' && data[15] == 'R')
            {
                width = ReadInt32BE(data, 16);
                height = ReadInt32BE(data, 20);
                format = TextureFormat.ARGB32;
                return width > 0 && height > 0;
            }
            // JPEG: walk the segments to the first start-of-frame marker.
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 4 <= data.Length)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte marker = data[i + 1];
                    if (marker == 0xFF) { i++; continue; }
                    if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
                    if (marker == 0xD9 || marker == 0xDA) break;
                    int length = (data[i + 2] << 8) | data[i + 3];
                    bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (sof && i + 9 <= data.Length)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        format = TextureFormat.RGB24;
                        return width > 0 && height > 0;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }

        static int ReadInt32BE(byte[] d, int o)
        {
            return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3];
        }
    }
}
