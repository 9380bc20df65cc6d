using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sounds of a screen, filled in the inspector: a short key used by the code ("take_powder")
/// and the sound played for it ("12/12_zoom_alchemy_table_take_powder"). A key with no sound gives
/// string.Empty, which the screens take as "no sound".
/// </summary>
[Serializable]
public class SoudList
{
	[Serializable]
	public class Sound
	{
		public string key;
		public string sound;
	}

	[SerializeField]
	private List<Sound> m_sounds = new List<Sound>();

	public string this[string key]
	{
		get
		{
			foreach (Sound s in m_sounds)
			{
				if (s.key == key)
				{
					return s.sound ?? string.Empty;
				}
			}
			return string.Empty;
		}
		set
		{
			foreach (Sound s in m_sounds)
			{
				if (s.key == key)
				{
					s.sound = value;
					return;
				}
			}
			m_sounds.Add(new Sound { key = key, sound = value });
		}
	}
}
