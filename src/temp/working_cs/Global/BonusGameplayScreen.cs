/*
 * Runs an extras screen with art, music and video tabs; ChangeState hides every panel and then
 * shows only what the chosen tab needs. Awake and Start wire buttons to closures that share the
 * selected track index, the playing flag and the current audio item. At every call site SetMark
 * runs before PlayMusic(m_index), because SetMark stores the index that PlayMusic reads. A timer
 * on the progress slider polls the playing audio item to move the slider and fill, and a
 * mouse-tracked drag sets the music volume. The art tabs can copy concept art to the Pictures
 * folder, set a Windows wallpaper or register a screensaver, and the video tab binds movies
 * unlocked by GameState flags.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using Microsoft.Win32;
using System.IO;

public class BonusGameplayScreen : Screen
{
    /// <summary>
    /// Tabs the screen can switch to; ChangeState turns Art into ConceptArt.
    /// </summary>
    private enum ExtrasMenuState
    {
        Art,
        Music,
        Video,
        ConceptArt,
        Wallpapers,
        Screensavers

    }

    /// <summary>
    /// Half the horizontal travel of the volume slider: volume 0 sits 45 left of its start x,
    /// volume 1 sits 45 right, and volume 0.5 sits at the start.
    /// </summary>
    private const float VOLUME_MAX_DIF = 45f;
    /// <summary>
    /// Vertical distance between playlist rows; both markers move down 60 for each track index.
    /// </summary>
    private const float ACTIVE_TRACK_STEP = 60f;
    /// <summary>
    /// Progress fill x scale at the end of a track; the scale is this times the played fraction, so
    /// halfway gives 1.76.
    /// </summary>
    private const float MAX_MUSIC_PROGRESS_SCALE = 3.52f;
    /// <summary>
    /// Volume fill x scale at full volume; volume 0.5 gives 1.1.
    /// </summary>
    private const float MAX_VOLUME_PROGRESS_SCALE = 2.2f;

    [SerializeField] private Button m_btnArt;
    [SerializeField] private Button m_btnMusic;
    [SerializeField] private Button m_btnVideo;
    [SerializeField] private Button m_btnPlayGame;
    [SerializeField] private Button m_btnMainMenu;

    [SerializeField] private Button m_btnConceptArt;
    [SerializeField] private Button m_btnWallpaters;
    [SerializeField] private Button m_btnScreensavers;
    [SerializeField] private Button m_btnSaveArt;
    [SerializeField] private Button m_btnSetWallpaper;
    [SerializeField] private Button m_btnSetScreensaver;


    [SerializeField] private ImageViewer m_imageConceptViewer;
    [SerializeField] private ImageViewer m_imageWallpaperstViewer;
    [SerializeField] private ImageViewer m_imageScreensaversViewer;

    [SerializeField] private GameContainer m_layerFrame;
    [SerializeField] private GameContainer m_artButtons;

    [SerializeField] private GameContainer m_playlist;    
    [SerializeField] private GameContainer m_player;

    [SerializeField] private Sprite m_btnPrev;
    [SerializeField] private Sprite m_btnNext;
    [SerializeField] private Sprite m_btnPlay;
    [SerializeField] private Sprite m_btnStop;

    [SerializeField] private Sprite m_musicProgressFill;
    [SerializeField] private Sprite m_musicVolumeFIll;
    [SerializeField] private Sprite m_musicSlider;
    [SerializeField] private Sprite m_volumeSlider;


    /// <summary>
    /// Slider local positions captured in Awake; all slider placement is computed relative to
    /// these.
    /// </summary>
    private Vector3 m_musicSliderStartPos, m_volumeSliderStartPos;

    /// <summary>
    /// One row per track, in the same order as m_nameTracks, which holds the audio name played for
    /// that row.
    /// </summary>
    [SerializeField] private List<Sprite> m_layerTracks = new List<Sprite>();
    [SerializeField] private Sprite m_layerTrackActive;
    [SerializeField] private Sprite m_layerTrackPause;

    /// <summary>
    /// Marker positions for row 0; SetMark offsets them by the row index.
    /// </summary>
    private Vector2 m_trackActivePos, m_trackPausePos;

    /// <summary>
    /// Filled in Awake from each row's "play" child, so a button's position in this list equals its
    /// row index.
    /// </summary>
    private List<Sprite> m_btnPlayTracks = new List<Sprite>();
    [SerializeField] private List<string> m_nameTracks = new List<string>();

    [SerializeField] private GameContainer m_movieButtonsContainer;
    [SerializeField]private GameContainer m_movieLocksContainer;

    /// <summary>
    /// Parallel lists indexed by movie. Each must have at least as many entries as m_movieButtons,
    /// because ValidateMovieButtonsState reads every list at the button's index.
    /// </summary>
    [SerializeField] private List<Button> m_movieButtons = new List<Button>();
    [SerializeField] private List<string> m_movieName = new List<string>();
    [SerializeField] private List<float> m_movieTime = new List<float>();
    [SerializeField] private List<string> m_movieSound = new List<string>();
    [SerializeField] private List<string> m_movieVoice = new List<string>();
    [SerializeField] private List<Sprite> m_movieLocks = new List<Sprite>();

    /// <summary>
    /// Windows user32 entry point used by SetWallpaper.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    static extern int SystemParametersInfo(uint uiAction, uint uiParam, string pvParam, uint fWinIni);


    /// <summary>
    /// Action code for setting the desktop wallpaper, and the flag that writes the change to the
    /// user profile.
    /// </summary>
    static uint SPI_SETDESKWALLPAPER = 20;
    static uint SPIF_UPDATEINIFILE = 0x01;


    /// <summary>
    /// Audio item of the playing track, or null when stopped; the progress timer reads time and
    /// length from it.
    /// </summary>
    private AudioItem m_currentMusic;
    /// <summary>
    /// Selected playlist row; only SetMark assigns it.
    /// </summary>
    private int m_index;
    private bool m_isPlaying;
    /// <summary>
    /// Music volume recorded by the first PlayMusic call; -1 means nothing has been recorded yet,
    /// so OnLeave leaves the volume alone.
    /// </summary>
    private float m_musicVolumeCache = -1f;

    public override void Awake()
    {
        base.Awake();

        // Hides the in-game panel a quarter second after the screen wakes.
        AddTimer(0.25f, delegate(Timer t)
        {
            IngamePanel.HideDynamically();
        });

        AudioSystem.StopMusic();
        m_btnSaveArt.Hide();
        m_btnSetWallpaper.Hide();
        m_btnSetScreensaver.Hide();
        // m_isPlaying is still false here, so the play button is shown and the stop button is
        // hidden.
        SetPlayBtnState();

        m_musicSliderStartPos = m_musicSlider.transform.localPosition;
        m_volumeSliderStartPos = m_volumeSlider.transform.localPosition;

        // Progress fill starts empty; StopMusic resets it the same way.
        m_musicProgressFill.scale = new Vector3(0, 1, 1);

        // Pause marker starts invisible and click-through until a track is playing.
        m_layerTrackPause.opacity = 0;
        m_layerTrackPause.ignoreMouse = true;

        m_trackActivePos = m_layerTrackActive.pos;
        m_trackPausePos = m_layerTrackPause.pos;

        foreach (Sprite layerTrack in m_layerTracks)
        {
            Button btnPlay = layerTrack.GetComponentInChild<Button>("play");
            m_btnPlayTracks.Add(btnPlay);

            LocalizedText name = layerTrack.GetComponentInChild<LocalizedText>("name");
            name.ignoreMouse = true;

            // Sets the playing flag before SetMark, so SetMark hides this row's play button and
            // shows the pause marker. The clicked button's position in m_btnPlayTracks gives the
            // row index.
            btnPlay.onMouseClick += delegate(MouseResponder m) 
            {
                m_isPlaying = true;
                SetMark(m_btnPlayTracks.IndexOf(m as Sprite));
                PlayMusic(m_index);
                SetPlayBtnState();
            };
        }
    }

    public override void Start()
    {
        base.Start();

        m_btnArt.onMouseClick += delegate(MouseResponder responder)
        {
            ChangeState(ExtrasMenuState.Art);
        };

		m_btnMusic.onMouseClick += delegate(MouseResponder responder)
		{
			ChangeState(ExtrasMenuState.Music);
		};

		m_btnVideo.onMouseClick += delegate(MouseResponder responder)
		{
			ChangeState(ExtrasMenuState.Video);
		};

        m_btnConceptArt.onMouseClick += delegate(MouseResponder responder)
        {
            ChangeState(ExtrasMenuState.ConceptArt);
        };

        m_btnWallpaters.onMouseClick += delegate(MouseResponder responder)
        {
            ChangeState(ExtrasMenuState.Wallpapers);
        };

        m_btnScreensavers.onMouseClick += delegate(MouseResponder responder)
        {
            ChangeState(ExtrasMenuState.Screensavers);
        };


		m_btnMainMenu.onMouseClick += delegate(MouseResponder responder)
		{
			App.LoadLevel("main_menu");
		};

        // Places the volume slider from the stored volume: 0.75 gives 0.75 - 0.5 = 0.25, times 90,
        // so the slider sits 22.5 right of its start x.
        m_volumeSlider.x = m_volumeSliderStartPos.x + VOLUME_MAX_DIF * 2 * (AudioSystem.MusicVolume - 0.5f);
        m_musicVolumeFIll.scale = new Vector3(AudioSystem.MusicVolume * MAX_VOLUME_PROGRESS_SCALE, 1, 1);

        Debug.Log("In Start");


        m_btnSaveArt.onMouseClick      += OnSaveClick;
        m_btnSetWallpaper.onMouseClick += OnSetWallpaperClick;
        m_btnSetScreensaver.onMouseClick += OnSetClick;

        m_btnPlayGame.onMouseClick += delegate(MouseResponder responder)
        {
            MainMenuScreen.PlayGame();
        };

        // Prev and Next stay within rows 0 to count - 1. PlayMusic starts audio only when already
        // playing, so while stopped these clicks only move the marker.
        m_btnPrev.onMouseClick += delegate(MouseResponder a) 
        {
            if (m_index > 0)
            {
                SetMark(m_index - 1);
                PlayMusic(m_index);
            }
        };

        m_btnNext.onMouseClick += delegate(MouseResponder a) 
        {
            if (m_index < m_layerTracks.Count - 1)
            {
                SetMark(m_index + 1);
                PlayMusic(m_index);
            }
        };

        // Replays the currently selected row, not a clicked one.
        m_btnPlay.onMouseClick += delegate(MouseResponder a) 
        {
            m_isPlaying = true;
            SetMark(m_index);
            PlayMusic(m_index);
            SetPlayBtnState();
        };

        m_btnStop.onMouseClick += delegate(MouseResponder a) 
        {
            StopMusic();
        };

        m_layerTrackActive.onMouseClick += delegate(MouseResponder a) 
        {
            StopMusic();
        };

        // While dragging, the mouse x is clamped to within 45 of the slider's start x, and the
        // volume is derived back from the slider. A slider 22.5 right of start gives 0.5 + 22.5 /
        // 90 = 0.75, and a fill scale of 0.75 × 2.2 = 1.65.
        m_volumeSlider.onMouseDown = delegate(MouseResponder a)
        {
            App.TrackMouse(delegate(Vector2 mp)
            {
                Debug.Log("Mouse Down");

                if (mp.x > m_volumeSliderStartPos.x + VOLUME_MAX_DIF)
                    mp.x = m_volumeSliderStartPos.x + VOLUME_MAX_DIF;
                if (mp.x < m_volumeSliderStartPos.x - VOLUME_MAX_DIF)
                    mp.x = m_volumeSliderStartPos.x - VOLUME_MAX_DIF;

                m_volumeSlider.transform.position = new Vector3(mp.x, m_volumeSlider.transform.position.y, m_volumeSlider.transform.position.z);

                AudioSystem.MusicVolume = 0.5f + (m_volumeSlider.pos.x - m_volumeSliderStartPos.x) / (VOLUME_MAX_DIF * 2);
                m_musicVolumeFIll.scale = new Vector3(AudioSystem.MusicVolume * MAX_VOLUME_PROGRESS_SCALE, 1, 1);
            });
        } ;

        // Picks up the audio item if playing began without one, then maps the played fraction onto
        // the slider and fill. For 30 s of a 120 s track the slider moves 426 × 0.25 = 106.5 right
        // of start and the fill scale becomes 0.88.
        m_musicSlider.AddTimer(0.5f, delegate(Timer a) 
        {
            if (m_currentMusic == null && m_isPlaying)
                m_currentMusic = GetCurrentMusic();

            if (m_currentMusic != null)
            {
                m_musicSlider.x = m_musicSliderStartPos.x + 426 * m_currentMusic.time / m_currentMusic.length;
                m_musicProgressFill.scale = new Vector3(MAX_MUSIC_PROGRESS_SCALE * (m_currentMusic.time / m_currentMusic.length), 1, 1);

                // Past local x 178, the selected row's track is passed to AudioSystem.PlayMusic
                // again.
                if (m_musicSlider.transform.localPosition.x > 178)
                {
                    AudioSystem.PlayMusic(m_nameTracks[m_index]);
                }
            }
        }, true);

        // Opens on Art, which ChangeState turns into the concept art tab.
        ChangeState(ExtrasMenuState.Art);
    }

    /// <summary>
    /// Hides every panel and action button first, so each case shows only what its tab needs. Any
    /// state other than Music ends with StopMusic.
    /// </summary>
    private void ChangeState(ExtrasMenuState state)
    {
        m_player.Hide();
        m_playlist.Hide();
        m_imageConceptViewer.Hide();
        m_imageWallpaperstViewer.Hide();
        m_imageScreensaversViewer.Hide();
        m_artButtons.Hide();
        m_movieButtonsContainer.Hide();
        m_movieLocksContainer.Hide();
        m_btnSaveArt.Hide();
        m_btnSetWallpaper.Hide();
        m_btnSetScreensaver.Hide();

        switch (state)
        {
            case ExtrasMenuState.Art:
                m_layerFrame.ShowAndFadeIn();
                // The recursive call runs the full hide-and-show for ConceptArt, including its own
                // StopMusic, before the outer call finishes.
                ChangeState(ExtrasMenuState.ConceptArt); // by default opened only one tab
                break;

            case ExtrasMenuState.Music:
                m_player.Show();
                m_playlist.Show();
                m_layerTrackPause.ignoreMouse = true;
                m_layerFrame.Hide();
                break;

            case ExtrasMenuState.Video:
                m_layerFrame.Hide();
                ValidateMovieButtonsState();
                break;

            case ExtrasMenuState.ConceptArt:
                ShowArtTab();
                m_imageConceptViewer.Show();
                m_imageWallpaperstViewer.Hide();
                m_imageScreensaversViewer.Hide();
                m_btnConceptArt.enabled = false;
                m_btnWallpaters.enabled = true;
                m_btnScreensavers.enabled = true;

                // Saving concept art is offered only in Windows and macOS players and editors.
                if(Application.platform == RuntimePlatform.WindowsPlayer ||
                   Application.platform == RuntimePlatform.WindowsEditor ||
                   Application.platform == RuntimePlatform.OSXPlayer  ||
                   Application.platform == RuntimePlatform.OSXEditor  )
                    m_btnSaveArt.Show();
                else
                    m_btnSaveArt.Hide();
                break;

            case ExtrasMenuState.Wallpapers:
                ShowArtTab();
                m_imageWallpaperstViewer.Show();
                m_imageScreensaversViewer.Hide();
                m_imageConceptViewer.Hide();
                m_btnConceptArt.enabled = true;
                m_btnWallpaters.enabled = false;
                m_btnScreensavers.enabled = true;
                // The wallpaper button is shown only in Windows players and editors.
                if (Application.platform == RuntimePlatform.WindowsPlayer ||
                    Application.platform == RuntimePlatform.WindowsEditor)
                    m_btnSetWallpaper.Show();
                else
                    m_btnSetWallpaper.Hide();
                break;

            case ExtrasMenuState.Screensavers:
                ShowArtTab();
                m_imageScreensaversViewer.Show();
                // This button is shown on every platform here, while ShowArtTab hides the
                // Screensavers tab button on macOS and Linux.
                m_btnSetScreensaver.Show();
                m_imageWallpaperstViewer.Hide();
                m_imageConceptViewer.Hide();
                m_btnConceptArt.enabled = true;
                m_btnWallpaters.enabled = true;
                m_btnScreensavers.enabled = false;
                break;
        }

        if (state != ExtrasMenuState.Music)
        {
            StopMusic();
        }
    }

    /// <summary>
    /// Unlock flags are one-based ("movie_unlock_1" for the first button) while the lists are
    /// zero-based, hence i - 1 throughout.
    /// </summary>
    private void ValidateMovieButtonsState()
    {
        m_movieButtonsContainer.Show();

        for (int i = 1; i < m_movieButtons.Count + 1; i++)
        {
            if (GameState.Has("movie_unlock_" + i))
            {
                m_movieLocks[i - 1].Hide();
                // The for variable is one variable shared by all iterations, so the closure
                // captures this per-iteration copy; capturing i would see its final value.
                var j = i;
                // Assigned with = so re-entering the Video tab replaces the click handler rather
                // than adding another.
                m_movieButtons[i - 1].onMouseClick = delegate(MouseResponder responder)
                    {
                        // The subtitle file is the movie name plus the suffix, except for two
                        // movies that use fixed subtitle file names.
                        string sub = m_movieName[j - 1] + SUFIX_SUBTITLES;
                        if (m_movieName[j - 1] == "32_kinder_jail")
                            sub = "32_final.srt";
                        else if (m_movieName[j - 1] == "31_cultist_shoot")
                            sub = "31_deamons_shot.srt";

                        Movie movie = PlayDialogMovie(m_movieName[j - 1], m_movieTime[j - 1], sub, m_movieVoice[j - 1], new string[] { m_movieSound[j - 1] });
                        // After the movie finishes, the in-game and inventory panels are hidden
                        // again.
                        movie.onFinish += delegate
                            {
                                IngamePanel.HideDynamically();
                                GenericPanel<InventoryPanel>.Hide();
                            };
                    };
            }
            else
            {
                // A locked movie shows its lock, and its button stops taking the mouse.
                m_movieLocks[i - 1].Show();
                m_movieButtons[i - 1].ignoreMouse = true;
            }
        }
    }

    /// <summary>
    /// Shows the art sub-tab buttons and hides the Screensavers tab on macOS and Linux.
    /// </summary>
    private void ShowArtTab()
    {
        m_artButtons.Show();
        if(Application.platform == RuntimePlatform.OSXPlayer
        || Application.platform == RuntimePlatform.OSXEditor 
        || Application.platform == RuntimePlatform.LinuxPlayer)
            m_btnScreensavers.Hide();
    }

    /// <summary>
    /// Returns the player to idle: audio off, slider and fill back at the start, play button
    /// showing, pause marker hidden and click-through, and the selected row's play button visible
    /// again.
    /// </summary>
    private void StopMusic()
    {
        m_isPlaying = false;

        AudioSystem.StopMusic();
        m_musicSlider.transform.localPosition = m_musicSliderStartPos;
        m_musicProgressFill.scale = new Vector3(0, 1, 1);
        m_currentMusic = null;
        SetPlayBtnState();
        m_layerTrackPause.ignoreMouse = true;
        m_layerTrackPause.opacity = 0;
        m_btnPlayTracks[m_index].opacity = 1;
    }

    /// <summary>
    /// Moves both markers to the row; index 2 puts them 120 below their row 0 positions. m_index is
    /// written last so the previously selected row's play button can be restored first.
    /// </summary>
    private void SetMark(int index)
    {
        m_layerTrackActive.transform.SetLocalY(m_trackActivePos.y - index * ACTIVE_TRACK_STEP);
        m_layerTrackActive.ignoreMouse = false;

        if (m_isPlaying)
        {
            m_btnPlayTracks[m_index].opacity = 1;
            m_btnPlayTracks[index].opacity = 0;
            m_layerTrackPause.ignoreMouse = false;
            m_layerTrackPause.opacity = 1;

            m_layerTrackPause.onMouseClick += delegate(MouseResponder responder)
            {
                StopMusic();
                m_layerTrackPause.ignoreMouse = true;
            };
        }

        m_layerTrackPause.transform.SetLocalY(m_trackPausePos.y - index * ACTIVE_TRACK_STEP);
        m_index = index;
    }

    /// <summary>
    /// Records the volume on the first call so OnLeave can restore it. A zero volume is raised to
    /// 0.5 so the track can be heard. Audio starts only when m_isPlaying is already set.
    /// </summary>
    private void PlayMusic(int index)
    {
        if (m_musicVolumeCache < 0f)
        {
            m_musicVolumeCache = AudioSystem.MusicVolume;
        }
        if (Math.Abs(AudioSystem.MusicVolume) < Single.Epsilon)
        {
            AudioSystem.MusicVolume = 0.5f;
            // At volume 0.5 the offset term is zero, so the slider goes back to its start x.
            m_volumeSlider.x = m_volumeSliderStartPos.x + VOLUME_MAX_DIF * 2 * (AudioSystem.MusicVolume - 0.5f);
            
        }

        if(m_isPlaying)
        {
            AudioSystem.PlayMusic(m_nameTracks[index]);
            m_currentMusic = GetCurrentMusic();
        }
    }

    /// <summary>
    /// Reads the playing item from the AudioSystem component on the app instance.
    /// </summary>
    private AudioItem GetCurrentMusic()
    {
        return App.instance.GetComponent<AudioSystem>().currentMusic;
    }

    /// <summary>
    /// Exactly one of play and stop is visible, chosen by m_isPlaying.
    /// </summary>
    private void SetPlayBtnState()
    {
        m_btnPlay.visible = !m_isPlaying;
        m_btnStop.visible = m_isPlaying;
    }

    /// <summary>
    /// Copies the shown concept art's .jpg from extra_data/concept_art under the data path into the
    /// user's Pictures folder, overwriting a file of the same name, then shows where it went. Any
    /// exception, such as a missing source file, is only logged and no dialog appears.
    /// </summary>
    private void OnSaveClick(MouseResponder m)
    {
        try
        {
            Texture2D tex = m_imageConceptViewer.CurrentImage.texture as Texture2D;

            string dataPath = string.Empty;

                dataPath += Application.dataPath + "/extra_data/concept_art/";

            var from = dataPath + tex.name + ".jpg";
            string separator = Path.DirectorySeparatorChar.ToString();

            // Both file names come from the texture name, so the source .jpg must have that name.
            string to = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + separator + tex.name + ".jpg";           
            File.Copy(from, to, true);
            // The path is cropped only for the dialog, after the copy has used the full path.
            to = CropPath(to, 35);

            MessageDialog.DoShow("message_dialog", Localization.GetString("SAVED_TO", "common") + "\n" + to, null, 8f, 1f);
        }
        catch (Exception e)
        {
            LOG.Log(e.ToString());
        }
    }

    /// <summary>
    /// Breaks a long path into lines: it splits after the last separator before cropStep, then
    /// recurses on the rest. On Windows, "C:\Users\player\Pictures\concept_01.jpg" (39 chars) with
    /// 35 splits after "Pictures\" at index 24, and the 14-character remainder is returned
    /// unchanged.
    /// </summary>
    private string CropPath(string path, int cropStep)
    {
        string separator = Path.DirectorySeparatorChar.ToString();

        if (path.Length > cropStep)
        {
            int indexOfSeparator = path.IndexOf(separator);
            // A path with no separator cannot be split and is returned whole.
            if (indexOfSeparator == -1)
                return path;
            // If the first separator already lies at or past cropStep, the loop is skipped and the
            // split happens there. Each split removes at least one character, so the recursion
            // ends.
            while (indexOfSeparator < cropStep)
            {
                var index = path.IndexOf(separator, indexOfSeparator + 1);
                if (index == -1)
                    break;
                if (index < cropStep)
                    indexOfSeparator = index;
                else
                    break;
            }
            path = path.Substring(0, indexOfSeparator + 1) + "\n" + CropPath(path.Substring(indexOfSeparator + 1), cropStep);
        }

        return path;
    }


    /// <summary>
    /// Registers the single .scr file from extra_data/screensaver as the Windows screensaver. It
    /// writes the chosen image's name with ".ogv" as current_scr in an ASCII app.config under the
    /// profile save path.
    /// </summary>
    private void OnSetClick(MouseResponder m)
    {
        string name = m_imageScreensaversViewer.CurrentImage.texture.name;
        string dataPath = string.Empty;

        dataPath += Application.dataPath + "/extra_data/screensaver/";


        SetScreenSaver(dataPath + "Fall_Of_The_New_Age.scr");

        var stgStable = new StringTable();
        stgStable.SetString("current_scr", name + ".ogv");

        stgStable.Save(Path.Combine(Profiles.GetSavePath(), "app.config"), true, System.Text.Encoding.ASCII);
        MessageDialog.DoShow("message_dialog", Localization.GetString("SCREENSAVER_SET", "common"));
    }

    /// <summary>
    /// Writes the screensaver path and turns the screensaver on in the current user's desktop
    /// registry key.
    /// </summary>
    private void SetScreenSaver(string filename)
    {
        Registry.SetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "SCRNSAVE.EXE", filename);
        Registry.SetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "ScreenSaveActive", "1");
    }

    /// <summary>
    /// Builds the .bmp path from the shown wallpaper texture's name under extra_data/wallpapers and
    /// picks the dialog from SetWallpaper's result.
    /// </summary>
    private void OnSetWallpaperClick(MouseResponder m)
    {
        Texture2D tex = m_imageWallpaperstViewer.CurrentImage.texture as Texture2D;
        string dataPath = string.Empty;

        dataPath += Application.dataPath + "/extra_data/wallpapers/";


        if (SetWallpaper(dataPath + tex.name + ".bmp"))
        {
            Debug.Log(Application.dataPath + "/extra_data/wallpapers/" + tex.name +".bmp");
            MessageDialog.DoShow("message_dialog", Localization.GetString("WALLPAPER_SET", "common"));
        }
        else
            MessageDialog.DoShow("message_dialog", Localization.GetString("WALLPAPER_NOT_SET", "common"));
    }

    /// <summary>
    /// Writes the desktop style values first so they are in place when Windows applies the new
    /// wallpaper file and saves it to the user profile.
    /// </summary>
    private bool SetWallpaper(string filename)
    {
        Registry.SetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", @"WallpaperStyle", "2", RegistryValueKind.String);
        Registry.SetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", @"TileWallpaper", "0", RegistryValueKind.String);

        SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, filename,
             SPIF_UPDATEINIFILE);

        return true;
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        // With cheats enabled, R sets unlock flags 1 to 9. The movie buttons pick this up the next
        // time the Video tab runs ValidateMovieButtonsState.
        if (App.CHEATS_ENABLED && Input.GetKeyDown(KeyCode.R))
        {
            for (int i = 1; i <= 9; i++)
            {
                GameState.Set("movie_unlock_" + i, true);
            }
        }
    }

    /// <summary>
    /// Restores the volume recorded before the first PlayMusic, if there is one, and stops music
    /// before the base leave logic runs.
    /// </summary>
    public override void OnLeave()
    {
        if (m_musicVolumeCache >= 0f)
        {
            AudioSystem.MusicVolume = m_musicVolumeCache;
        }

        StopMusic();
        base.OnLeave();
    }
}
