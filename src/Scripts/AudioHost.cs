using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sounds of one owner (a screen, or the AudioSystem itself): the items are children of the owner's
/// game object, so they freeze and go away with it. A sound or a voice is one item per name, played
/// again from the start when asked again; a multi-shot sound is a new item each time, removed when it ends.
/// Names are paths under Resources/sounds ("common/mouse_enter", "movie_voice/03_dialog"); a music item
/// takes the whole resource path.
/// </summary>
public class AudioHost
{
	private const string SOUNDS_FOLDER = "sounds/";

	private GameObject m_owner;
	private Dictionary<string, AudioItem> m_sounds = new Dictionary<string, AudioItem>();
	private Dictionary<string, AudioItem> m_voices = new Dictionary<string, AudioItem>();

	public AudioHost(GameObject owner)
	{
		m_owner = owner;
	}

	public AudioItem PlaySound(string soundName, bool cyclic)
	{
		AudioItem item = GetSoundItem(soundName);
		item.cyclic = cyclic;
		item.Play();
		return item;
	}

	public AudioItem PlaySoundAt(string soundName, float delay)
	{
		AudioItem item = GetSoundItem(soundName);
		item.PlayAt(delay);
		return item;
	}

	public AudioItem PlaySoundMultiShot(string soundName)
	{
		AudioItem item = AudioItem.Create(SOUNDS_FOLDER + soundName, m_owner, () => AudioSystem.SoundVolume);
		item.onFinish += (AudioItem finished) => Object.Destroy(finished.gameObject);
		item.Play();
		return item;
	}

	public AudioItem ContinueSound(string soundName)
	{
		AudioItem item = GetSoundItem(soundName);
		item.Continue();
		return item;
	}

	public void StopSound(string soundName)
	{
		AudioItem item;
		if (m_sounds.TryGetValue(soundName, out item) && item != null)
		{
			item.Stop();
		}
	}

	public AudioItem PlayVoice(string voiceName)
	{
		AudioItem item = GetVoiceItem(voiceName);
		item.Play();
		return item;
	}

	public void StopVoice(string voiceName)
	{
		AudioItem item;
		if (m_voices.TryGetValue(voiceName, out item) && item != null)
		{
			item.Stop();
		}
	}

	public AudioItem GetVoiceItem(string voiceName)
	{
		AudioItem item;
		if (!m_voices.TryGetValue(voiceName, out item) || item == null)
		{
			item = AudioItem.Create(SOUNDS_FOLDER + voiceName, m_owner, () => AudioSystem.VoiceVolume);
			m_voices[voiceName] = item;
		}
		return item;
	}

	public AudioItem GetInternoiseItem(string internoiseName)
	{
		return AudioItem.Create(SOUNDS_FOLDER + internoiseName, m_owner, () => AudioSystem.InternoiseVolume);
	}

	public AudioItem GetMusicItem(string resourceName)
	{
		return AudioItem.Create(resourceName, m_owner, () => AudioSystem.MusicVolume);
	}

	/// <summary>
	/// Removes the sound and voice items that are not playing.
	/// </summary>
	public void UnloadStopped()
	{
		UnloadStopped(m_sounds);
		UnloadStopped(m_voices);
	}

	private AudioItem GetSoundItem(string soundName)
	{
		AudioItem item;
		if (!m_sounds.TryGetValue(soundName, out item) || item == null)
		{
			item = AudioItem.Create(SOUNDS_FOLDER + soundName, m_owner, () => AudioSystem.SoundVolume);
			m_sounds[soundName] = item;
		}
		return item;
	}

	private static void UnloadStopped(Dictionary<string, AudioItem> items)
	{
		List<string> names = new List<string>(items.Keys);
		foreach (string name in names)
		{
			AudioItem item = items[name];
			if (item == null || !item.IsPlaying)
			{
				if (item != null)
				{
					Object.Destroy(item.gameObject);
				}
				items.Remove(name);
			}
		}
	}
}
