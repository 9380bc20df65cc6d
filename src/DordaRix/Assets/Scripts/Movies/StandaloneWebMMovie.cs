using UnityEngine;
using System;
using System.Diagnostics;

using Debug = UnityEngine.Debug;

public class StandaloneWebMMovie : Movie
{
	private Sprite m_subtitlesPanelSprite = null;
	
	private string m_currentMusicName;
	private string m_currentInternoiseName;
	
	private Timer m_timerFinish;
	
	private Button m_buttonSkip;
	
	private Sprite m_videoMovie;
	
	private TextMesh m_subtitleTextShadow = null;
	private TextMesh m_subtitleTextObject = null;
	
	protected Vector3 m_subtitleTextPos = new Vector3(512f, 25f, -5100f);
	protected Font m_subtitleFont = null;
	
	protected Color m_subtitleColor = Color.white;
	private float m_subtitleFontSize = 20f;
	
	private float m_movieDuration = 0.0f;
	
	private WebMPlayer m_player = null;
	
	private AudioItem m_audio_item;

	public StandaloneWebMMovie() : base()
	{
		m_currentMusicName = String.Empty;
		m_currentInternoiseName = String.Empty;
	}
	
	private void NeededShadow(ref bool flag)
	{
		// to first quality
		flag = true;
	}
	
	public void Awake()
	{
		m_subtitleTextPos = new Vector3(960f, 125f, -5100f);// old - 1920 : X
	}
	
	private void AddSkipButton()
	{
		TextButton tb = TextButton.Create("skip_button",
		                                  Shader.Find("vexillum/Sprites/Normal"),
		                                  WebPTexturesCache.GetTextureEx("gui/common/button_skip"),
		                                  new Vector2(174, 77));
		
		tb.transform.parent = m_videoMovie.transform;
		tb.transform.localPosition = new Vector3(1825 - (App.screenSize.x - UI.viewSize.x)/2, 1035, -5100);
		
		tb.MouseEnterSound = "common/button_enter";
		tb.MouseClickSound = "common/button_click";
		
		tb.m_text.font = (Font)Resources.Load("gui/font/book_antiqua");
		tb.m_text.renderer.material = tb.m_text.font.material;
		tb.m_text.text = Localization.GetString("btn_skip");
		
		tb.m_text.characterSize = 8;
		
		tb.m_defaultColor  = new Color(191.0f/255.0f, 194.0f/255.0f, 156.0f/255.0f, 255.0f /255.0f);
		tb.m_overColor     = new Color(226.0f/255.0f, 228.0f/255.0f, 201.0f/255.0f, 255.0f /255.0f);
		tb.m_pressedColor  = new Color(115.0f/255.0f,  117.0f/255.0f, 95.0f/255.0f,  255.0f/255.0f);
		tb.m_disableColor  = new Color(115.0f/255.0f,  117.0f/255.0f, 95.0f/255.0f,  255.0f/255.0f);
		tb.m_text.renderer.sharedMaterial.color = tb.m_defaultColor;
		
		m_subtitleFont = Resources.Load("gui/font/book_antiqua") as Font;
		m_subtitleFontSize = 9f;
		m_subtitleTextPos = new Vector3(960f, 50f, -3100f);// 1920 : X
		
		m_buttonSkip = tb;
		
		// panel
		Sprite sprite = Sprite.Create("layer_skip_button_bg",
		                              Shader.Find("vexillum/Sprites/Normal"),
		                              WebPTexturesCache.GetTextureEx("gui/common/skip_bg"),
		                              new Vector2(235, 104));
		
		sprite.transform.parent = tb.transform;
		sprite.transform.localPosition = new Vector3(-18.84851f, -5f, 1f);
	}
	
	private void CreateSubtitlesPanel()
	{
		m_subtitles.onSubtitleShow += OnSubtitlesShowHandler;
		m_subtitles.onSubtitleHide += OnSubtitlesHideHandler;
	}
	
	private void OnSubtitlesShowHandler(MovieSubtitles.Subtitle subtitle)
	{
		if (m_subtitlesPanelSprite == null)
		{
			if (App.widescreen)
			{
				m_subtitlesPanelSprite = Sprite.Create("layer_subtitles_panel",
				                                       Shader.Find("vexillum/Sprites/Normal"),
				                                       WebPTexturesCache.GetTextureEx("gui/character_dialog/panel"),
				                                       new Vector2(1920, 250));
				
				m_subtitlesPanelSprite.transform.parent = transform;
				
				m_subtitlesPanelSprite.transform.position = new Vector3(960f,
				                                                        0,
				                                                        m_subtitleTextPos.z - 1f);
			}
			else
			{
				m_subtitlesPanelSprite = Sprite.Create("layer_subtitles_panel",
				                                       Shader.Find("vexillum/Sprites/Normal"),
				                                       WebPTexturesCache.GetTextureEx("gui/character_dialog/panel_small"),
				                                       new Vector2(1440, 250));
				
				m_subtitlesPanelSprite.transform.parent = transform;
				
				m_subtitlesPanelSprite.transform.position = new Vector3(960f,
				                                                        0,
				                                                        m_subtitleTextPos.z - 1f);
			}
		}
	}
	
	private void OnSubtitlesHideHandler(MovieSubtitles.Subtitle subtitle)
	{
		if (m_subtitles.IsNextSubtitleExist() == false)
		{
			m_subtitlesPanelSprite.Destroy();
		}
	}
	
	//StandaloneWebMMovie
	private void HideGUI()
	{
		IngamePanel.HideDynamically();
		IngamePanel.HideTip();
		// for logout
		if (IngamePanel.instance != null)
		{
			IngamePanel.instance.HideHint();
		}
		
		if (AudioSystem.Instance != null)
		{
			if (AudioSystem.Instance.currentMusic != null)
			{
				m_currentMusicName = AudioSystem.Instance.currentMusic.name;
				AudioSystem.StopMusic();
			}
			
			if (m_subtitles == null)
				if (AudioSystem.Instance.currentInternoise != null)
			{
				m_currentInternoiseName = AudioSystem.Instance.currentInternoise.name;
				AudioSystem.StopInternoise();
			}
		}
	}
	
	//StandaloneWebMMovie
	private void ShowGUI()
	{
		IngamePanel.ShowDynamically();
		if (m_currentMusicName != String.Empty)
		{
			AudioSystem.PlayMusic(m_currentMusicName);
		}
		
		if (m_currentInternoiseName != String.Empty)
		{
			AudioSystem.PlayInternoise(m_currentInternoiseName);
		}
	}
	
	public override void Stop()
	{
		m_isPlaying = false;
		
		StopAndHide();
	}
	
	//StandaloneWebMMovie
	private TextMesh CreateSubtitleText(bool isShadow = false)
	{
		GameObject sub = new GameObject();
		sub.name = (isShadow) ? "Subtitle shadow" : "Subtitle text";
		
		TextMesh text = sub.AddComponent<TextMesh>();
		text.transform.parent = transform;
		text.transform.localPosition = (isShadow) ? new Vector3(m_subtitleTextPos.x + 3f, m_subtitleTextPos.y - 3f, m_subtitleTextPos.z + 1f) :
			m_subtitleTextPos;
		MeshRenderer mr = GameObjectExtensions.GetComponent<MeshRenderer>(sub);
		mr.castShadows = false;
		mr.receiveShadows = false;
		
		if (m_subtitleFont != null)
			text.font = m_subtitleFont;
		
		mr.material = text.font.material;
		
		text.characterSize = m_subtitleFontSize;
		text.anchor = TextAnchor.MiddleCenter;
		text.alignment = TextAlignment.Center;
		
		mr.material.color = (isShadow) ? Color.black : m_subtitleColor;
		
		return text;
	}
	
	public override void SetSubtitles(string text)
	{
		if (m_subtitleTextShadow != null)
		{
			m_subtitleTextShadow.renderer.enabled = true;
			
			m_subtitleTextShadow.text = text;
			m_subtitleTextShadow.AlignWords(UI.viewSize.x - 100);
		}
		
		m_subtitleTextObject.renderer.enabled = true;
		
		m_subtitleTextObject.text = text;
		m_subtitleTextObject.AlignWords(UI.viewSize.x - 100);
	}
	
	public override void ClearSubtitles()
	{
		m_subtitleTextObject.renderer.enabled = false;
		if (m_subtitleTextShadow != null)
		{
			m_subtitleTextShadow.renderer.enabled = false;
		}
	}
	
	public override bool LoadSubtitles(string fileName)
	{
		bool isAssetLoad = false;
		if (m_subtitles == null)
		{
			m_subtitles = new MovieSubtitles();
		}
		
		if (Localization.extLocKit != null)
		{
			isAssetLoad = m_subtitles.Load(Localization.extLocKit.SelectSingleNode("Localization/table_" + fileName));
		}
		else
		{
			TextAsset data = Resources.Load(Localization.rootDirectory + "/" + fileName) as TextAsset;
			
			isAssetLoad = data != null && m_subtitles.Load(data.bytes);
		}
		
		if (isAssetLoad == true)
		{
			bool flag = false;
			
			NeededShadow(ref flag);
			
			m_subtitleTextObject = CreateSubtitleText(false);
			
			if (flag == true)
			{
				m_subtitleTextShadow = CreateSubtitleText(true);
			}
		}
		
		m_subtitles.Prepare();
		
		m_subtitles.onSubtitleHide = (MovieSubtitles.Subtitle sub) =>
		{
			ClearSubtitles();
		};
		
		m_subtitles.onSubtitleShow = (MovieSubtitles.Subtitle sub) =>
		{
			SetSubtitles(sub.text);
		};
		
		CreateSubtitlesPanel();
		
		return true;
	}
	
	//StandaloneWebMMovie
	public override void Destroy()
	{
		base.Destroy();
		
		m_player.destroy();
		
		if (m_timerFinish != null)
		{
			GameObject.Destroy(m_timerFinish);
			m_timerFinish = null;
		}
		
		if (m_subtitleTextObject != null)
		{
			GameObject.Destroy(m_subtitleTextObject);
			m_subtitleTextObject = null;
		}
		
		if (m_subtitleTextShadow != null)
		{
			GameObject.Destroy(m_subtitleTextShadow);
			m_subtitleTextShadow = null;
		}
	}
	
	//StandaloneWebMMovie
	private static StandaloneWebMMovie Create(WebMPlayer video_player, Sprite video, float duration, Action onFinish)
	{		
		StandaloneWebMMovie movie = video.gameObject.AddComponent<StandaloneWebMMovie>();
		
		movie.m_videoMovie = video;
		movie.m_player = video_player;
		
		if (onFinish != null)
		{
			movie.m_onFinish = onFinish;
		}
		
		movie.AddSkipButton();
		
		if (movie.m_buttonSkip != null)
		{
			movie.m_buttonSkip.onMouseClick = (MouseResponder a) =>
			{
				movie.StopAndHide();
				movie.Destroy();
				
				WebPTexturesCache.CleanupCache();
				Resources.UnloadUnusedAssets();
			};
		}
		
		movie.m_movieDuration = duration;
		
		return movie;
	}
	
	public static StandaloneWebMMovie Create(string movieName, float duration)
	{
		WebMPlayer tex = new WebMPlayer();
		string url = string.Empty;
#if UNITY_ANDROID && ! UNITY_EDITOR
				url = "assets/extra_data/movie/";
#endif
		url += movieName + ".shv";
		
		tex.create(url);
		
		Sprite video = Sprite.Create( movieName, Shader.Find("vexillum/Sprites/Normal"), tex.texture,
		                              Vector2.zero, new Vector2(App.ScreenWidth, App.ScreenHeight));
		video.z = -3000;
		
		return Create(tex, video, duration, null);
	}
	
	public static StandaloneWebMMovie Create(string movieName, float duration, string subtitles)
	{
		StandaloneWebMMovie mc = Create(movieName, duration);
		
		mc.LoadSubtitles(subtitles);
		
		return mc;
	}
	
	public override void Play()
	{
		ShowAndPlay();
		
		m_isPlaying = true;
		
		m_timerFinish = AddTimer(m_movieDuration, (t) =>
		                         {
			StopAndHide();
			
			Destroy();
		});
	}
	
	private void ShowAndPlay()
	{
		m_videoMovie.Show();
		m_videoMovie.opacity = 0f;
		
		HideGUI();
		m_player.play();
		

		m_videoMovie.opacity = 1f;
	}
	
	//StandaloneWebMMovie
	private void StopAndHide()
	{
		if (m_buttonSkip != null)
		{
			m_buttonSkip.Hide();
		}
		
		m_videoMovie.FadeOutAndHide();
		 
		ShowGUI();
		
		if (m_onFinish != null)
		{
			m_onFinish();
			
			WebPTexturesCache.CleanupCache();
			Resources.UnloadUnusedAssets();
		}
	}
	
	public override void SyncWithAudio(AudioItem audio_item)
	{
		m_audio_item = audio_item;
	}
	
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		
		if (m_player.is_playing())
		{
			if (m_audio_item != null && m_audio_item.IsPlaying)
			{
				m_player.set_time(m_audio_item.CurrentTime);
			}
			else
			{ 
				m_player.update(timeDelta);
			}
		}
	}
}
