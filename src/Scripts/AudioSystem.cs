using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's audio: one per application (on app_root). Keeps the four volumes and the mute state,
/// plays the common sounds, the music and the internoise (the looped ambience of a location).
/// Every item asks the system for its category volume, so a volume change applies to what is playing.
/// </summary>
public class AudioSystem : MonoBehaviour
{
	private const string MUSIC_FOLDER = "music/";
	private const string SOUNDS_FOLDER = "sounds/";

	// tracks picked by PlayRandomMusic: the music atmospheres of the locations (Screen.MusicAtmosphere)
	private static readonly string[] s_randomMusic = { "day", "night", "prison", "bandit", "forest", "castle" };

	private static AudioSystem s_instance;

	private static float s_musicVolume = 1.0f;
	private static float s_soundVolume = 1.0f;
	private static float s_internoiseVolume = 1.0f;
	private static float s_voiceVolume = 1.0f;
	private static bool s_muted = false;

	private AudioHost m_audioHost;
	private AudioItem m_currentMusic;
	private AudioItem m_currentInternoise;

	public static AudioSystem Instance
	{
		get { return s_instance; }
	}

	/// <summary>
	/// True while the system exists and can take sounds (nothing is heard without a sound device, the state is kept all the same).
	/// </summary>
	public static bool AudioEnabled
	{
		get { return s_instance != null; }
	}

	public static float MusicVolume
	{
		get { return s_musicVolume; }
		set { s_musicVolume = Mathf.Clamp01(value); }
	}

	public static float SoundVolume
	{
		get { return s_soundVolume; }
		set { s_soundVolume = Mathf.Clamp01(value); }
	}

	public static float InternoiseVolume
	{
		get { return s_internoiseVolume; }
		set { s_internoiseVolume = Mathf.Clamp01(value); }
	}

	public static float VoiceVolume
	{
		get { return s_voiceVolume; }
		set { s_voiceVolume = Mathf.Clamp01(value); }
	}

	public static bool muted
	{
		get { return s_muted; }
	}

	public AudioItem currentMusic
	{
		get { return m_currentMusic; }
	}

	public AudioItem currentInternoise
	{
		get { return m_currentInternoise; }
	}

	private void Awake()
	{
		s_instance = this;
		m_audioHost = new AudioHost(gameObject);
	}

	private void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}

	public static AudioItem PlaySound(string soundName, bool cyclic = false)
	{
		if (s_instance == null)
		{
			return null;
		}
		return s_instance.m_audioHost.PlaySound(soundName, cyclic);
	}

	public static AudioItem PlaySoundMultiShot(string soundName)
	{
		if (s_instance == null)
		{
			return null;
		}
		return s_instance.m_audioHost.PlaySoundMultiShot(soundName);
	}

	public static void PlayMusic(string musicName)
	{
		if (s_instance == null)
		{
			return;
		}
		StopMusic();

		AudioItem music = AudioItem.Create(MUSIC_FOLDER + musicName, s_instance.gameObject, () => s_musicVolume);
		music.name = musicName;
		music.cyclic = true;
		music.Play();
		music.FadeIn();
		s_instance.m_currentMusic = music;
	}

	public static void PlayRandomMusic()
	{
		PlayMusic(Randomizer.Select(s_randomMusic));
	}

	public static void StopMusic()
	{
		if (s_instance == null || s_instance.m_currentMusic == null)
		{
			return;
		}
		s_instance.m_currentMusic.Stop();
		Object.Destroy(s_instance.m_currentMusic.gameObject);
		s_instance.m_currentMusic = null;
	}

	public static void PlayInternoise(string internoiseName)
	{
		if (s_instance == null)
		{
			return;
		}
		StopInternoise();

		AudioItem internoise = AudioItem.Create(SOUNDS_FOLDER + internoiseName, s_instance.gameObject, () => s_internoiseVolume);
		internoise.name = internoiseName;
		internoise.cyclic = true;
		internoise.Play();
		internoise.FadeIn();
		s_instance.m_currentInternoise = internoise;
	}

	public static void StopInternoise()
	{
		if (s_instance == null || s_instance.m_currentInternoise == null)
		{
			return;
		}
		s_instance.m_currentInternoise.Stop();
		Object.Destroy(s_instance.m_currentInternoise.gameObject);
		s_instance.m_currentInternoise = null;
	}

	public static void Mute()
	{
		s_muted = true;
	}

	public static void UnMute()
	{
		s_muted = false;
	}

	/// <summary>
	/// Frees the common sounds that are not playing (they are loaded again when asked for).
	/// </summary>
	public static void UnloadUnusedData()
	{
		if (s_instance == null)
		{
			return;
		}
		s_instance.m_audioHost.UnloadStopped();
	}
}
