// Stand-in for Unity: Texture, the base of every image asset (a blank placeholder: size and sampling settings only).
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        static long s_nextNativeHandle = 0x1000;

        IntPtr m_nativeHandle;
        int m_handleOwner;   // id of the texture the handle was made for (a copy gets its own)
        protected int m_width;
        protected int m_height;

        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }

        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; }

        // A handle standing for the GPU texture: the same for the texture's life, distinct between textures.
        public IntPtr GetNativeTexturePtr()
        {
            if (m_nativeHandle == IntPtr.Zero || m_handleOwner != GetInstanceID())
            {
                m_handleOwner = GetInstanceID();
                s_nextNativeHandle += 0x10;
                m_nativeHandle = new IntPtr(s_nextNativeHandle);
            }
            return m_nativeHandle;
        }
    }
}
