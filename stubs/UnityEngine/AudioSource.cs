// Stand-in for Unity: AudioSource, a sound player (only for the Component.audio shortcut; it keeps its play state, nothing is heard).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        bool m_playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get { return m_playing; } }

        /// <summary>
        /// Unlike Unity, playback never ends by itself.
        /// </summary>
        public void Play() { m_playing = true; }
        public void Stop() { m_playing = false; }
        public void Pause() { m_playing = false; }
    }
}
