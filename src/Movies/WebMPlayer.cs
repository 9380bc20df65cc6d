/*
 * Drives one video opened through MediaPackLoader, identified by the player id it returns, and
 * shows its frames in a Unity texture. create opens the video, reads its size and timing into the
 * public fields and hands the texture's native pointer to the loader; every later call passes that
 * id. After each step that changes the picture, GL.IssuePluginEvent with EventID lets the native
 * plugin act on the render thread.
 */
using UnityEngine;

public class WebMPlayer
{
    public static int EventID = 1000;

    public float duration  = 0.0f;
    public int width = 0;
    public int height = 0;
    public int frame_rate_num = 1;
    public int frame_rate_den = 30;
    public int frames_count = 0;
    public Texture2D texture = null;

    /// <summary>
    /// -1 means no open video; create sets it and destroy resets it, so destroy can run twice,
    /// including from the finalizer.
    /// </summary>
    int m_player_id = -1;

    ~WebMPlayer()
    {
        destroy();
    }

    public void create(string path)
    {
        m_player_id = MediaPackLoader.CreateVideo(path);
        // On failure the fields keep their defaults and texture stays null.
        if (m_player_id == -1)
        {
            return;
        }
        
        MediaPackLoader.GetVideoInfo(m_player_id, out width, out height, out frame_rate_num, out frame_rate_den, out frames_count, out duration);
        texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        texture.wrapMode = TextureWrapMode.Clamp;
        // Clears every pixel to transparent black before the first frame; a 640x360 video makes
        // 230400 SetPixel calls, which Apply then uploads.
        for (int j = 0; j != height; ++j)
        {
            for (int i = 0; i != width; ++i)
            {
                texture.SetPixel(i, j, new Color(0.0f, 0.0f, 0.0f, 0.0f));
            }
        }
        texture.Apply();

        MediaPackLoader.SetVideoTexture(m_player_id, texture.GetNativeTexturePtr());
        GL.IssuePluginEvent(EventID);
    }

    public void destroy()
    {
        if (m_player_id == -1)
        {
            return;
        }

        MediaPackLoader.DestroyVideo(m_player_id);
        m_player_id = -1;
    }

    public void play()
    {
        MediaPackLoader.PlayVideo(m_player_id, 0.0f, this.duration);
    }

    public void set_time(float time) 
    {
        MediaPackLoader.SetVideoTime(m_player_id, time);
        GL.IssuePluginEvent(EventID);
    }

    /// <summary>
    /// Forwards the frame time only while the loader reports the video as playing.
    /// </summary>
    public void update(float dt)
    {
        if (is_playing())
        {
            MediaPackLoader.UpdateVideo(m_player_id, dt);
            GL.IssuePluginEvent(EventID);
        }
    }

    public bool is_playing() 
    {
        return MediaPackLoader.IsVideoPlaying(m_player_id);
    }
}
