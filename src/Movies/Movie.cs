using System;
using UnityEngine;

public abstract class Movie : MonoBehaviourEx
{
    private bool m_skipped = false;
    protected Action m_onStart;
    protected Action m_onFinish;
	protected MovieSubtitles m_subtitles;
    private static string m_moviePath = "movie";
    public static string moviePath { get { return m_moviePath; } set { m_moviePath = value; } }
    public Action onFinish { set { m_onFinish = value; } get { return m_onFinish; } }
    public Action onStart { set { m_onStart = value; } get { return m_onStart; } }
    
    protected bool m_isPlaying = false;
    public bool isPlaying { get { return m_isPlaying;} }
    
	protected void Skipped()
	{
		m_skipped = true;
	}

	public static Movie Play(string movieName, float duration)
	{
        Movie movie = null;
        if (App.is_video_compressed)
        {
            movie = StandaloneWebMMovie.Create (movieName, duration);
        }
        else 
        {
            movie = StandaloneMovie.Create (movieName, duration);
        }
		
		movie.onFinish += () => movie.ReportComplete ();
		movie.Play();
		return movie;
	}

    public static Movie CreateIndependentOfPlatform(string movieName, float duration)
    {
        Movie movie = null;
        if (App.is_video_compressed)
        {
            movie = StandaloneWebMMovie.Create(movieName, duration);
        }
        else
        {
            movie = StandaloneMovie.Create(movieName, duration);
        }

        movie.onFinish += () => movie.ReportComplete();
        return movie;
    }
	
	public static Movie Play(string movieName, float duration, string subtitles)
	{
        Movie movie = StandaloneMovie.Create(movieName, duration);
		movie.LoadSubtitles (subtitles);
        movie.Play ();
		return movie;
	}
	
	public void InitSubtitles()
	{
		if (m_subtitles == null)
		{
			m_subtitles = new MovieSubtitles ();
		}
	}
	
	public abstract bool LoadSubtitles(string fileName);
	
	public abstract void Stop();	
	public abstract void Play();
	
	public abstract void SetSubtitles(string text);
	public abstract void ClearSubtitles();
	
	public virtual void SyncWithAudio(AudioItem audio_item) {}
	
	public override void DoUpdate (float timeDelta)
	{
		base.DoUpdate(timeDelta);	
		if (isPlaying)
		{
			if (m_subtitles != null)
			{
				m_subtitles.Update (timeDelta);
			}	
		}
	}
	
	private void ReportComplete()
	{
		PublisherLib.instance.reporter.MovieWatched (name, m_skipped);
	}
}
