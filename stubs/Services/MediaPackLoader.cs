// Stand-in for MediaPackLoader, the native reader of the game's packed media: textures (.shp) and videos (.shv).
// The packs are not here: a texture comes back blank, and a video is a blank picture of a fixed length that
// runs when played, advanced by UpdateVideo (or moved by SetVideoTime) until its end, and then reports that
// it is no longer playing.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MediaPackLoader
{
    public const int TEXTURE_SIZE = 100;          // as Unity's stand-in placeholder textures
    public const int VIDEO_WIDTH = 1280;
    public const int VIDEO_HEIGHT = 720;
    public const int VIDEO_FRAME_RATE = 30;
    public const float VIDEO_LENGTH = 10.0f;      // seconds

    class Video
    {
        public string path;
        public IntPtr texture;
        public float time;
        public float end;
        public bool playing;
    }

    static Dictionary<int, Video> s_videos = new Dictionary<int, Video>();
    static int s_nextVideoId = 0;

    public static Texture2D GetTexture(string path)
    {
        Texture2D texture = new Texture2D(TEXTURE_SIZE, TEXTURE_SIZE);
        texture.name = path;
        return texture;
    }

    // Opens the video at path; answers its id.
    public static int CreateVideo(string path)
    {
        int id = s_nextVideoId++;
        s_videos[id] = new Video { path = path };
        return id;
    }

    public static void DestroyVideo(int id)
    {
        s_videos.Remove(id);
    }

    // Size, frame rate (frameRateNum / frameRateDen seconds a frame), number of frames and length in seconds.
    public static void GetVideoInfo(int id, out int width, out int height, out int frameRateNum, out int frameRateDen,
                                    out int framesCount, out float duration)
    {
        width = VIDEO_WIDTH;
        height = VIDEO_HEIGHT;
        frameRateNum = 1;
        frameRateDen = VIDEO_FRAME_RATE;
        framesCount = (int)(VIDEO_LENGTH * VIDEO_FRAME_RATE);
        duration = VIDEO_LENGTH;
    }

    // The texture the frames are drawn into.
    public static void SetVideoTexture(int id, IntPtr texture)
    {
        Video video;
        if (s_videos.TryGetValue(id, out video)) {
            video.texture = texture;
        }
    }

    // Plays from the time `from` to the time `to` (seconds).
    public static void PlayVideo(int id, float from, float to)
    {
        Video video;
        if (s_videos.TryGetValue(id, out video)) {
            video.time = from;
            video.end = Math.Min(to, VIDEO_LENGTH);
            video.playing = video.time < video.end;
        }
    }

    public static void UpdateVideo(int id, float dt)
    {
        Video video;
        if (s_videos.TryGetValue(id, out video) && video.playing) {
            SetTime(video, video.time + dt);
        }
    }

    public static void SetVideoTime(int id, float time)
    {
        Video video;
        if (s_videos.TryGetValue(id, out video)) {
            SetTime(video, time);
        }
    }

    public static bool IsVideoPlaying(int id)
    {
        Video video;
        return s_videos.TryGetValue(id, out video) && video.playing;
    }

    static void SetTime(Video video, float time)
    {
        video.time = time;
        if (video.time >= video.end) {
            video.time = video.end;
            video.playing = false;
        }
    }
}
