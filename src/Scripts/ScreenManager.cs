/*
 * Base class for game screens. Awake adds a full-screen input blocker, and in the editor builds
 * the app root when it is missing. Start posts "ScreenStarted", then adjusts the main camera's
 * culling mask and picks the music for the screen's atmosphere. OnLeave releases ambient sound and
 * prepares child objects for destruction. Sounds and movies go through a lazily made AudioHost,
 * and freezing or unfreezing the screen is passed on to each child MonoBehaviourEx.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Screen : GameElement {

	/// <summary>
	/// ContinueInZoom leaves the current music playing; None stops it and plays nothing.
	/// </summary>
	public enum MusicAtmosphere {
		Random,
		ContinueInZoom,
		Prison,
		Day,
		Night,
		Menu,
		Bandit,
		Forest,
		Castle,
		None
	}

	public const string SUFIX_DISABLED = "_disabled";
	public const string SUFIX_VISITED = "_visited";
	public const string SUFIX_COMPLETE = "_complete";
	public const string SUFIX_NEEDED_VISIT = "_is_needed_visit";
	public const string SUFIX_SUBTITLES = ".srt";

	// the player's screen: this class hides UnityEngine.Screen for the game's scripts
	public static int width { get { return UnityEngine.Screen.width; } }
	public static int height { get { return UnityEngine.Screen.height; } }
	public static bool fullScreen {
		get { return UnityEngine.Screen.fullScreen; }
		set { UnityEngine.Screen.fullScreen = value; }
	}

	#region Штуки для внешней установки музыкального настроения
	[SerializeField]
	protected MusicAtmosphere m_musicAtmosphere;
	/// <summary>
	/// Static, so it is shared by all screens, and the next screen with the same atmosphere does
	/// not restart the music.
	/// </summary>
	private static MusicAtmosphere m_currentMusicAtmosphere;
	#endregion

	protected ScreenStack m_screenStack;
	protected ActiveZone m_inputBlocker;
	protected AudioHost m_audioHost;
	protected AudioItem m_internoise;

	[HideInInspector][SerializeField]
	public SoudList m_sounds = new SoudList();
	/// <summary>
	/// The blocker stays visible while this counter is in use, so BlockInput and UnblockInput calls
	/// must be paired.
	/// </summary>
	private UsageCounter m_inputBlockerCounter = new UsageCounter();
	/// <summary>
	/// Static, so the 0x1000000 bit is taken from the culling mask only once per run, whichever
	/// screen starts first.
	/// </summary>
	private static bool s_3dLayerDisabled = false;

	public Action onBecameTop { get; set; }
	public Action onResignTop { get; set; }

	public Screen()
	{

	}

	private void OnStart()
	{
		var maincamera = GameObject.Find("app_root").GetComponent<Camera>();
		// The XOR runs only when the bit is set, so it always clears it.
		if((maincamera.cullingMask & 0x400000) == 0x400000)
		{
			maincamera.cullingMask = maincamera.cullingMask ^ 0x400000;
		}
		if(GameObject.Find("app_root") != null && !s_3dLayerDisabled)
		{
			s_3dLayerDisabled = true;
			maincamera.cullingMask -= 0x1000000;
		}
		UpdateMusicAtmosplere();
		// Subscribing here re-evaluates the music each time the screen comes back to the top.
		onBecameTop += UpdateMusicAtmosplere;
	}
	
	public static void AddPageToJournal(string name)
	{
		// A page is added only the first time. Names containing "map/" go to the map part of the
		// journal, and all others go to chapters.
		if(!Profiles.current.journal.HavePage(name))
		{
			DiaryOnPanel.AddPage();
			Profiles.current.journal.AddPage(name);
			ThiefJournal.HaveNewPage = true;
			if(name.Contains("map/"))
			{
				ThiefJournal.CurrentDiaryPart = "map";
				ThiefJournal.SetMapNameByNumber(name);
			}
			else
			{
				ThiefJournal.CurrentDiaryPart = "chapters";
				ThiefJournal.SetPageNameByNumber(name);
			}
		}
	}

	public Movie PlayMovieWithSound(string movieName, float duration, params string[] sounds)
	{
		// The movie syncs to the first sound passed; firstItem stays null when no sounds are
		// given.
		AudioItem firstItem = null;
		foreach (var s in sounds)
		{
			var item = PlaySound(s);
			if (firstItem == null)
			{
				firstItem = item;
			}
		}

		var movie = PlayMovie(movieName, duration);
		movie.SyncWithAudio(firstItem);
        movie.onFinish += () => Array.ForEach(sounds,
             s => StopSound(s));

		return movie;
	}

	public Movie PlayDialogMovie(string movieName, float duration, string subtitles, string voice, params string[] sounds)
	{
		var voiceItem = PlayVoice(voice);
		Array.ForEach(sounds, s => PlaySound(s));

		Movie movie = PlayMovie(movieName, duration, subtitles);
		// Here the voice drives the sync, and on finish the voice and every listed sound are
		// stopped.
		movie.SyncWithAudio(voiceItem);
        movie.onFinish += () => StopVoice(voice);
        movie.onFinish += () => Array.ForEach(sounds, s => StopSound(s));

		return movie;
	}

	public void RunDelegateRandom(float minTime, float maxTime, Action callBack, bool cyclic = true)
	{
		var randomTime = Randomizer.Float(minTime, maxTime);
		// Each run draws a new delay, so a range of 2 to 5 gives gaps picked independently within
		// it. With cyclic true, it reschedules itself after each callback.
		AddTimer(randomTime, (t) => 
		{
			if (callBack != null)
			{
				callBack.Invoke();
			}

			if (cyclic)
			{
				RunDelegateRandom(minTime, maxTime, callBack, cyclic);
			}			
		});
	}

	protected void UpdateMusicAtmosplere()
	{
		// If the atmosphere matches the current one, or is ContinueInZoom, the music is left
		// alone. Otherwise the music is stopped before the new choice plays.
		if(m_musicAtmosphere != m_currentMusicAtmosphere && m_musicAtmosphere != MusicAtmosphere.ContinueInZoom)
		{
			m_currentMusicAtmosphere = m_musicAtmosphere;
			AudioSystem.StopMusic();

			switch(m_musicAtmosphere)
			{
			case MusicAtmosphere.Random:
				AudioSystem.PlayRandomMusic();
				break;
			case MusicAtmosphere.Prison:
				AudioSystem.PlayMusic("prison");
			break;
			case MusicAtmosphere.Day:
				AudioSystem.PlayMusic("day");
			break;
			case MusicAtmosphere.Night:
				AudioSystem.PlayMusic("night");
			break;
			case MusicAtmosphere.Menu:
				AudioSystem.PlayMusic("menu");
			break;
			case MusicAtmosphere.Bandit:
				AudioSystem.PlayMusic("bandit");
			break;
			case MusicAtmosphere.Forest:
				AudioSystem.PlayMusic("forest");
			break;
			case MusicAtmosphere.Castle:
				AudioSystem.PlayMusic("castle");
			break;
			case MusicAtmosphere.None:
				break;

			}
		}
	}


	public override void Awake()
	{
		// Lets a screen scene run alone in the editor by building the app root and a default
		// profile.
		if(Application.isEditor && GameObject.Find("app_root") == null)
		{
			InitApp();
			if(Profiles.current == null)
			{
				Profiles.AddProfile("default", true);
			}
		}

		var obj = new GameObject("zone_input_blocker");
		this.m_inputBlocker = obj.AddComponent<ActiveZone>();
		obj.transform.parent = this.transform;
		// Subtracting the screen's local position offsets the blocker back to the screen center at
		// z -650; the collider below covers the full screen.
		obj.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -650.0f) - this.transform.localPosition;

		var collider = obj.AddComponent<BoxCollider>();
		collider.size = new Vector3(App.ScreenWidth, App.ScreenHeight, 0.0f);

		m_inputBlocker.Hide();

		// Awaking a screen always hides any loading overlay.
		LoadingAnimation.HideLoadingAnim();
	}
	
	private void InitApp()
	{
		App.SkipLevelLoading = true;
		var root = new GameObject("app_root");
		root.AddComponent<Console>();
		root.AddComponent<DebugInformer>();
		root.AddComponent<AudioSystem>();
		root.AddComponent<App>();

		Camera camera = root.AddComponent<Camera>();
		camera.orthographic = true;
		// Half the screen height as orthographic size gives one world unit per pixel, for example
		// 384 for a height of 768. The camera sits at z -10000 and sees 11000 units ahead.
		camera.orthographicSize = App.ScreenHeight / 2;
		camera.transform.position = new Vector3(App.ScreenWidth / 2 , App.ScreenHeight / 2 , -10000.0f);
		camera.far = 11000.0f;
		camera.clearFlags = CameraClearFlags.SolidColor; 
		camera.cullingMask = 267354111; 
		root.AddComponent<AudioListener>();

		if(root.GetComponent<PostEffectsSystem>()==null)
		{
			root.AddComponent<PostEffectsSystem>();
		}
	}

	public virtual void Start()
	{
		NotificationCenter.Post("ScreenStarted", this);
		OnStart();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
	}

	public virtual void OnEnter()
	{

	}

	public virtual void OnLeave()
	{
		NotificationCenter.Post("ScreenLeaved", this);
		if(m_internoise != null)
		{
			m_internoise.Detach();
			m_internoise.FadeOut(1.0f);
			// The ambient loop is detached and faded over 1 s, then destroyed after the same 1 s.
			m_internoise.Invoke("Destroy", 1.0f);
			m_internoise = null;
		}

		System.Collections.Generic.List<MonoBehaviourEx> objects = this.GetObjects<MonoBehaviourEx>(true);
		foreach(MonoBehaviourEx obj in objects)
		{
		   obj.WillDestroy();
		}

		// Calls base.OnFreeze directly, so the child freezing in this class's OnFreeze override
		// does not run here.
		base.OnFreeze();

	}

	public virtual void OnDestroy()
	{
	}

	public virtual void OnBecameTop()
	{
		if(onBecameTop != null)
		{
			onBecameTop();
		}
	}

	public virtual void OnResignTop()
	{
		if(onResignTop != null)
		{
			onResignTop();
		}
	}

	public ScreenStack screenStack
	{
		get
		{
			return m_screenStack;
		}
		set
		{
			m_screenStack = value;
		}
	}

	public virtual bool freezesStackOnPush
	{
		get
		{
			return true;
		}
	}
	
	public override void OnFreeze()
	{
		base.OnFreeze();
		var monoes = GetComponentsInChildren<MonoBehaviourEx>();
		foreach(var mono in monoes)
		{
			// GetComponentsInChildren includes this screen's own components, so the screen itself
			// is skipped.
			if(mono!=this)
				mono.Freeze();
		}
	}
	
	public override void OnUnFreeze()
	{
		base.OnUnFreeze();
		var monoes = GetComponentsInChildren<MonoBehaviourEx>();
		foreach(var mono in monoes)
		{
			if(mono!=this)
				mono.UnFreeze();
		}
	}

	public override void FadeIn(float to)
	{
		// Each call adds a new OpacityChanger. FadeIn starts from 0 and FadeOut from the current
		// opacity, both over 0.5 s.
		var changer = gameObject.AddComponent<OpacityChanger>();
		changer.Change(0, to, 0, 0.5f, ChangeType.StartToEnd);
	}

	public override void FadeOut()
	{
		var changer = gameObject.AddComponent<OpacityChanger>();
		changer.Change(opacity, 0, 0, 0.5f, ChangeType.StartToEnd);
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0.0f));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0.0f), new Vector3(App.ScreenWidth, App.ScreenHeight));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0.0f, App.ScreenHeight));
		Gizmos.DrawLine(new Vector3(0.0f, App.ScreenHeight), Vector2.zero);
	}
	
	protected AudioHost audioHost
	{
		get
		{
			if(m_audioHost == null)
			{
				m_audioHost = new AudioHost(gameObject);
			}
			return m_audioHost;
		}
	}

	public AudioItem PlaySound(string soundResourceName, bool cyclic = false)
	{
		return audioHost.PlaySound(soundResourceName, cyclic);
	}
	
	public AudioItem PlaySoundAt(string soundResourceName, float time)
	{
		return audioHost.PlaySoundAt(soundResourceName, time);
	}

	public AudioItem PlaySoundMultiShot(string soundResourceName)
	{
		return audioHost.PlaySoundMultiShot(soundResourceName);
	}

	public AudioItem ContinueSound(string soundResourceName)
	{
		return audioHost.ContinueSound(soundResourceName);
	}

	public void StopSound(string soundResourceName)
	{
		audioHost.StopSound(soundResourceName);
	}

	public void StopVoice(string voiceResourceName)
	{
		audioHost.StopVoice(voiceResourceName);
	}

	protected AudioItem PlayVoice(string voiceResourceName)
	{
		return audioHost.PlayVoice(voiceResourceName);
	}

	protected AudioItem PlayInternoise(string soundResourceName)
	{
		// Only one ambient loop is tracked: the previous one is faded over 1 s and forgotten, and
		// the new one loops and fades in. Returns null when the host has no such item.
		if(m_internoise != null)
		{
			m_internoise.FadeOut(1.0f);
			m_internoise = null;
		}
		m_internoise = audioHost.GetInternoiseItem(soundResourceName);
		if(m_internoise != null)
		{
			m_internoise.cyclic = true;
			m_internoise.Play();
			m_internoise.FadeIn();
			return m_internoise;
		}
		return null;
	}
	
	protected AudioItem PlayRandomFxSound(string soundResourceName)
	{
		var sound = audioHost.GetMusicItem("sounds/" + soundResourceName);
		if(sound != null)
		{
			// Setting onFinish to RestartFxSound makes the sound call PlayAt again with a new
			// random value between 4 and 10 each time it ends.
			sound.onFinish = RestartFxSound;
			RestartFxSound(sound);
			return sound;
		}
		return null;
	}

	private void RestartFxSound(AudioItem sound)
	{
		sound.PlayAt(Randomizer.Float(4.0f, 10.0f));
	}

	public Movie PlayMovie(string movieName, float duration)
	{
		var movie = Movie.Play(movieName, duration);
		movie.transform.parent = this.transform;
		return movie;
	}

	public Movie PlayMovie(string movieName, float duration, string subtitles)
	{
		var movie = PlayMovie(movieName, duration);
		movie.LoadSubtitles(subtitles);
		return movie;
	}

	public Movie CreateMovie(string movieName, float duration, string subtitles = null)
	{
		Movie movie = null;
			// Unlike PlayMovie, the movie is not parented to this screen.
			movie = Movie.CreateIndependentOfPlatform(movieName, duration);
		if (subtitles != null)
		{
			movie.LoadSubtitles(subtitles);
		}
		return movie;
	}

	public void BlockInput()
	{
		m_inputBlockerCounter.Use();
		// For example, two BlockInput calls and one UnblockInput leave input blocked.
		m_inputBlocker.visible = m_inputBlockerCounter.used;
	}

	public void UnblockInput()
	{
		m_inputBlockerCounter.Unuse();
		m_inputBlocker.visible = m_inputBlockerCounter.used;
	}
}
