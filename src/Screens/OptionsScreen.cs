/*
 * Edits the current profile's volumes and display settings live, applying each change as it
 * happens, and keeps the starting values so Cancel can restore them. Slider handlers write the
 * profile, push the volume to the audio system and play a feedback sound at the new level. Check
 * box handlers replay the tick animation and update fullscreen, widescreen or cursor settings. OK
 * saves the profile. It then closes, unless widescreen changed, in which case it shows a restart
 * dialog that quits the application. Each frame, DoUpdate syncs the fullscreen box with the real
 * window state, and Escape acts as Cancel.
 */
using UnityEngine;

public class OptionsScreen : Screen
{
    /// <summary>
    /// A snapshot taken in Start. Cancel uses it to undo live changes, and OK uses it to detect a
    /// widescreen change.
    /// </summary>
    private struct OptionValues
    {
        public float music;
        public float sound;
        public float interNoise;
        public float voice;
        public bool fullScreen;
        public bool wideScreen;
        public bool customCursor;
    }

	[SerializeField] ColorPlane		m_fade;
    [SerializeField] Button         m_buttonOK;
    [SerializeField] Button         m_buttonCancel;
    [SerializeField] Button         m_buttonLanguage;
	
    [SerializeField] LinearSlider	m_sliderMusicVolume;
    [SerializeField] LinearSlider	m_sliderSoundVolume;
    [SerializeField] LinearSlider	m_sliderAmbientVolume;
    [SerializeField] LinearSlider   m_sliderVoiceVolume;

    [SerializeField] CheckBox		m_wideScreenCheckBox;
    [SerializeField] CheckBox		m_fullScreenCheckBox;
    [SerializeField] CheckBox		m_customCursorCheckBox;

	[SerializeField] Sprite m_animSparcles;
    
    private OptionValues	m_optionValues = new OptionValues();
    /// <summary>
    /// The fullscreen state seen on the last frame, compared each frame to catch changes made
    /// outside this screen.
    /// </summary>
    private bool			m_prevFullscreenState;
    private AudioItem		m_sliderSound;

    public override void Awake()
    {
        base.Awake();
        
        // These two tick sprites start on their last frame, which is the finished state of the
        // animation.
        m_fullScreenCheckBox.check.frame =  m_fullScreenCheckBox.check.framesCount - 1;
   		m_customCursorCheckBox.check.frame =  m_customCursorCheckBox.check.framesCount - 1;
   
		PlayAnimationRandom(m_animSparcles);
    }

    public override void Start()
    {
        base.Start();

        // The profile's fullscreen flag is first copied from the actual window state, so the check
        // box and the snapshot both match reality.
        Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;
        m_prevFullscreenState = UnityEngine.Screen.fullScreen;
        // Sound
        m_sliderMusicVolume.Value = Profiles.current.options.musicVolume;
        m_sliderSoundVolume.Value = Profiles.current.options.soundVolume;
        m_sliderAmbientVolume.Value = Profiles.current.options.interNoiseVolume;
        m_sliderVoiceVolume.Value = Profiles.current.options.voiceVolume;
        // Gui
        m_wideScreenCheckBox.Value = AppState.widescreen;
        m_fullScreenCheckBox.Value = Profiles.current.options.fullScreen;
        m_customCursorCheckBox.Value = Profiles.current.options.customCursor;

        m_buttonOK.onMouseClick += OnBtnOk;
        m_buttonCancel.onMouseClick += OnBtnCancel;
        m_buttonLanguage.onMouseClick += OnLanguageButton;

        // Store the old values
        m_optionValues.music = m_sliderMusicVolume.Value;
        m_optionValues.sound = m_sliderSoundVolume.Value;
        m_optionValues.interNoise = m_sliderAmbientVolume.Value;
        m_optionValues.voice = m_sliderVoiceVolume.Value;
        m_optionValues.fullScreen = m_fullScreenCheckBox.Value;
        m_optionValues.wideScreen = m_wideScreenCheckBox.Value;
        m_optionValues.customCursor = m_customCursorCheckBox.Value;
        
        // Created once and reused: each slider change sets its volume to the slider value and
        // calls Continue, which gives audible feedback at the chosen level.
        m_sliderSound = AudioItem.Create("sounds/common/options_slider", gameObject, () => 1f);

        // Handlers are attached only after the controls were filled in, so loading the initial
        // values neither writes the profile again nor plays the slider sound.
        m_sliderMusicVolume.onChange += sender =>
        {
            Profiles.current.options.musicVolume = sender.Value;
            AudioSystem.MusicVolume = sender.Value;

            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };

        m_sliderSoundVolume.onChange += sender =>
        {
            Profiles.current.options.soundVolume = sender.Value;
            AudioSystem.SoundVolume = sender.Value;

            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };

        m_sliderAmbientVolume.onChange += sender =>
        {
            Profiles.current.options.interNoiseVolume = sender.Value;
            AudioSystem.InternoiseVolume = sender.Value;

            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };

        m_sliderVoiceVolume.onChange += sender =>
        {
            Profiles.current.options.voiceVolume = sender.Value;
            AudioSystem.VoiceVolume = sender.Value;

            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };

        m_wideScreenCheckBox.onChange += sender =>
        {
			sender.check.frame = 0;
			sender.check.PlayAnimation(ChangeType.StartToEnd);

			AppState.widescreen = sender.Value;
            App.widescreen = sender.Value;
            App.ScreenOptionsIsDirty = true;
        };

        m_fullScreenCheckBox.onChange += sender =>
        {
			sender.check.frame = 0;
			sender.check.PlayAnimation(ChangeType.StartToEnd);
			
            Profiles.current.options.fullScreen = sender.Value;
            UnityEngine.Screen.fullScreen = sender.Value;
            App.ScreenOptionsIsDirty = true;
        };

        m_customCursorCheckBox.onChange += sender =>
        {
        	sender.check.frame = 0;
			sender.check.PlayAnimation(ChangeType.StartToEnd);
			
            Profiles.current.options.customCursor = sender.Value;
            App.useSystemCursor = !sender.Value;
        };
    }
	
	void PlayAnimationRandom(Sprite sprite)
	{
		sprite.Hide();
		// Hides the sprite, waits a random 2 to 6 seconds, plays the animation once, and on finish
		// calls itself again, so the sparkle repeats at random intervals.
		float timer = Randomizer.Float(2, 6);
		
		AddTimer(timer, callback => 
		{
			sprite.Show();
			sprite.PlayAnimation(ChangeType.StartToEnd).onFinish = () => PlayAnimationRandom(sprite);	
		});
	}
	
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        
        if (Input.GetKeyUp(KeyCode.Escape))
            OnBtnCancel(null);

        bool isFullscreen = UnityEngine.Screen.fullScreen;
        
        // The profile and the check box are touched only on the frame when the window state
        // actually changes.
        if (m_prevFullscreenState != isFullscreen)
        {
            Profiles.current.options.fullScreen = isFullscreen;
            m_fullScreenCheckBox.Value = isFullscreen;
        }
        
        m_prevFullscreenState = isFullscreen;
    }

    private void PLaySliderSound(ref float p)
    {
    }

    private void Close(MouseResponder close)
    {
		// ignoreMouse doubles as the closed flag, so OK, Cancel and Escape cannot pop the screen
		// twice.
		if (m_fade.ignoreMouse)
			return;
		
		if (m_screenStack != null)
			m_screenStack.Pop(this);
		
		m_fade.ignoreMouse = true;
        m_buttonOK.Disable();
        m_buttonCancel.Disable();
        m_sliderMusicVolume.Disable();
        m_sliderSoundVolume.Disable();
        m_sliderAmbientVolume.Disable();
        m_sliderVoiceVolume.Disable();
        m_fullScreenCheckBox.Disable();
        m_wideScreenCheckBox.Disable();
		m_customCursorCheckBox.Disable();
    }
    
    private void OnBtnOk(MouseResponder responder)
    {
        Profiles.current.Save();

        // A changed widescreen flag means a restart is needed. Instead of closing, a message
        // dialog is shown whose callback quits the application.
        if (AppState.widescreen != m_optionValues.wideScreen)
        {
            MessageDialog.DoShow("message_dialog", Localization.GetString("NEED_RESTART"), m => UnityEngine.Application.Quit(), 12f, 1f);
        }
        else
        {
            Close(responder);
        }
    }

    private void OnBtnCancel(MouseResponder responder)
    {
        // The profile is set back to the snapshot, and Apply is called with the restored values
        // before the screen closes.
        Profiles.current.options.musicVolume = m_optionValues.music;
        Profiles.current.options.soundVolume = m_optionValues.sound;
        Profiles.current.options.interNoiseVolume = m_optionValues.interNoise;
        Profiles.current.options.voiceVolume = m_optionValues.voice;
        Profiles.current.options.fullScreen = m_optionValues.fullScreen;
        AppState.widescreen = m_optionValues.wideScreen;
        Profiles.current.options.customCursor = m_optionValues.customCursor;

        Profiles.current.Apply();
        Close(responder);
    }
    
    private void OnLanguageButton(MouseResponder button)
    {
        App.LoadScreen("language_options");
    }

    public static void Load()
    {
        App.LoadScreen("options");
    }
}
