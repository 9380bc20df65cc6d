// Stand-in for Unity: WWW, a download; file:// URLs and plain paths are read at once from disk (no network).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        readonly string m_url;
        readonly byte[] m_bytes;
        readonly string m_error;
        MovieTexture m_movie;

        public WWW(string url)
        {
            m_url = url;
            string path = LocalPath(url);
            if (path == null)
            {
                m_error = "Couldn't resolve host name";
                m_bytes = new byte[0];
                return;
            }
            try
            {
                m_bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                m_error = "Couldn't open file " + path;
                m_bytes = new byte[0];
            }
        }

        // "file://" (and Android's "jar:file://") URLs and plain paths name a local file; anything else is the network.
        static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            string u = url;
            if (u.StartsWith("jar:", StringComparison.OrdinalIgnoreCase)) u = u.Substring(4);
            if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                u = Uri.UnescapeDataString(u.Substring(7));
                // file:///C:/x on Windows
                if (u.Length >= 3 && u[0] == '/' && u[2] == ':') u = u.Substring(1);
                int bang = u.IndexOf("!/", StringComparison.Ordinal);
                if (bang >= 0) u = u.Substring(0, bang) + u.Substring(bang + 1);
                return u;
            }
            if (u.Contains("://")) return null;
            return u;
        }

        public string url { get { return m_url; } }
        public bool isDone { get { return true; } }
        public string error { get { return m_error; } }
        public byte[] bytes { get { return m_bytes; } }

        public string text
        {
            get
            {
                if (m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF)
                    return Encoding.UTF8.GetString(m_bytes, 3, m_bytes.Length - 3);
                return Encoding.UTF8.GetString(m_bytes);
            }
        }

        // A new texture on each access, as Unity does; its size comes from the image header when it can be read.
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(m_bytes);
                return tex;
            }
        }

        public MovieTexture movie
        {
            get
            {
                if (m_movie == null) m_movie = new MovieTexture();
                return m_movie;
            }
        }

        public void Dispose() { }
    }
}
