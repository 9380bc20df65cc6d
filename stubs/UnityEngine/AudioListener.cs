// Stand-in for Unity: AudioListener, the "ears" of the scene (global volume and pause; nothing is heard).
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        static float s_volume = 1f;

        public static float volume
        {
            get { return s_volume; }
            set { s_volume = value; }
        }

        public static bool pause { get; set; }
    }
}
