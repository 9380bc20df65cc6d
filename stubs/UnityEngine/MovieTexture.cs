// Stand-in for Unity: MovieTexture, a video as a texture (no frames; it only keeps the play state and clock).
namespace UnityEngine
{
    public class MovieTexture : Texture
    {
        bool m_playing;
        float m_startTime;
        float m_pausedAt;

        public MovieTexture()
        {
            name = "";
            duration = -1f;
        }

        public float duration { get; internal set; }
        public bool loop { get; set; }
        public bool isReadyToPlay { get { return true; } }

        // Unity stops a movie that is not looping at its end.
        public bool isPlaying
        {
            get
            {
                if (m_playing && !loop && duration > 0f && Time.time - m_startTime >= duration)
                    m_playing = false;
                return m_playing;
            }
        }

        public void Play()
        {
            if (m_playing) return;
            m_startTime = Time.time - m_pausedAt;
            m_pausedAt = 0f;
            m_playing = true;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            m_pausedAt = Time.time - m_startTime;
            m_playing = false;
        }

        public void Stop()
        {
            m_playing = false;
            m_pausedAt = 0f;
        }
    }
}
