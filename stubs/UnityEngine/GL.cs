// Stand-in for Unity: GL, the low-level graphics calls (no graphics device: they do nothing).
namespace UnityEngine
{
    public static class GL
    {
        // Unity calls the native plugin's render callback with eventID on the render thread.
        public static void IssuePluginEvent(int eventID) { }
    }
}
