// Stand-in for Unity: Screen, the player window (1920x1080 by default; SetResolution changes it).
namespace UnityEngine
{
    public sealed class Screen
    {
        const int DesktopWidth = 1920;
        const int DesktopHeight = 1080;

        static int s_width = DesktopWidth;
        static int s_height = DesktopHeight;
        static bool s_fullScreen;
        static bool s_showCursor = true;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }

        public static bool fullScreen
        {
            get { return s_fullScreen; }
            set { s_fullScreen = value; }
        }

        // Unity 4: the system cursor's visibility.
        public static bool showCursor
        {
            get { return s_showCursor; }
            set { s_showCursor = value; }
        }

        // The desktop's mode.
        public static Resolution currentResolution
        {
            get { return new Resolution { width = DesktopWidth, height = DesktopHeight, refreshRate = 60 }; }
        }

        public static Resolution[] resolutions
        {
            get {
                // This stub always returns the same modes at 60 Hz, unlike Unity, which lists the
                // modes the monitor supports.
                int[,] modes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 1024 }, { 1366, 768 }, { 1440, 900 }, { 1600, 900 }, { 1680, 1050 }, { DesktopWidth, DesktopHeight } };
                Resolution[] ret = new Resolution[modes.GetLength(0)];
                for (int i = 0; i < ret.Length; ++i) {
                    ret[i] = new Resolution { width = modes[i, 0], height = modes[i, 1], refreshRate = 60 };
                }
                return ret;
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The size changes at once in this stub; Unity applies a resolution switch only when
            // the current frame finishes.
            s_width = width;
            s_height = height;
            s_fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen);
        }

        internal static void Reset()
        {
            s_width = DesktopWidth;
            s_height = DesktopHeight;
            s_fullScreen = false;
            s_showCursor = true;
        }
    }
}
