/*
 * Runs the den location in a day or a night mode, chosen by the "10_location_in_night" game-state
 * flag. In day mode it sets up the zoom, mini-game, hidden-object and street-day links. In night
 * mode it hides the day props and instead sets up the street-night portal, the Gerbert dialog and
 * a task for applying the map to him. Awake decides which links and layers exist, and Start plays
 * one-time movies and the deep fade and registers click handlers. ValidateLayers recomputes
 * visibility from game state and tools; it runs at the end of Start, after each zoom closes and
 * after the map movie. FirstVisit and Revisit handle entry sound, the first-visit movie and an
 * end-of-survey branch for demo or survey builds.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class Scene_10_order_den : QuestScene
{
	public const string GS_LOCATION_10_IN_NIGHT = "10_location_in_night";
	public const string GS_FIRST_DIALOG_COMPLETE = "10_first_dialog_complete";
	public const string GS_MAP_APPLAYED = "10_map_applyed";
	public const string GS_26_ESCAPE_MOVIE_PLAYED = "26_escape_movie_played";

	public const string GS_FIRST_FADE_DISPLAYED = "10_order_den_first_fade_displayed";

	private const string MOVIE_FIRST_VISIT = "10_first_visit";
	private const float MOVIE_DURATION_FIRST_VISIT = 16;
	
	private const string MOVIE_26_ESCAPE = "26_escape";
	private const float MOVIE_DURATION_26_ESCAPE = 14;
	
	private const string MOVIE_GERBERT_AFTER_MAP = "10_gerbert_after_map";
	private const string MOVIE_GERBERT_WAITING_MAP = "10_gerbert_first";
	private const string MOVIE_GERBERT_WAITING_MAP_SECOND = "10_gerbert_second";
	private const float MOVIE_DURATION_GERBERT_AFTER_MAP = 12.5f;
	private const float MOVIE_DURATION_GERBERT_WAITING_MAP = 25.0f;
	private const float MOVIE_DURATION_GERBERT_WAITING_MAP_SECOND = 3.0f;	
	private const float MOVIE_DURATION_GERBERT = 2;
	private const string SUBTITLE_AFTER_MAP = "10_gerbert_after_map.srt";
	private const string SUBTITLE_WAITING_MAP = "10_gerbert_first.srt";
	private const string SUBTITLE_WAITING_MAP_SECOND = "10_gerbert_second.srt";


	/// <summary>
	/// This method and the next three pick matching parts of Gerbert's waiting dialog. Before
	/// GS_FIRST_DIALOG_COMPLETE is set they return the 25-second first clip, its subtitles and its
	/// voice; after it is set they return the 3-second second clip. All four are passed together at
	/// the click handler, so they must keep testing the same flag.
	/// </summary>
	private string GetSubtitleName()
	{
		if (GameState.Has (GS_FIRST_DIALOG_COMPLETE))
			return SUBTITLE_WAITING_MAP_SECOND;
		return SUBTITLE_WAITING_MAP;
	}
	
	private string GetMovieName()
	{
		if (GameState.Has (GS_FIRST_DIALOG_COMPLETE))
			return MOVIE_GERBERT_WAITING_MAP_SECOND;		
		return MOVIE_GERBERT_WAITING_MAP;
	}


    private float GetMovieDuration()
    {
        if (GameState.Has(GS_FIRST_DIALOG_COMPLETE))
            return MOVIE_DURATION_GERBERT_WAITING_MAP_SECOND;		
		return MOVIE_DURATION_GERBERT_WAITING_MAP;
	}


    private string GetMovieVoice()
    {
        if (GameState.Has(GS_FIRST_DIALOG_COMPLETE))
            return "movie_voice/10_gerbert_second";
        return "movie_voice/10_gerbert_first";
    }
	
	[SerializeField]
	ActiveZone m_portal11Day;
	
	[SerializeField]
	ActiveZone m_portal11Night;
	
	[SerializeField]
	ActiveZone m_zoneMgSpider;
	
	[SerializeField]
	ActiveZone m_zoneTipNoDressed;
	
	[SerializeField]
	ActiveZone m_zoneZoomWeaponOil;
	
	[SerializeField]
	ActiveZone m_zoneZoomSword;
	
	[SerializeField]
	ActiveZone m_zoneHo;
	
	[SerializeField]
	ActiveZone m_zoneZoomTable;
	
	[SerializeField]
	ActiveZone m_zoneZoomWindow;
	
	[SerializeField]
	ActiveZone m_zoneZoomWaterfall;
	
	[SerializeField]
	ActiveZone m_zoneGerbert;
	
	[SerializeField]
	CompositionSequence m_animationDay;
	
	[SerializeField]
	CompositionSequence m_animGerbertNight;
	
	[SerializeField]
	Sprite m_layerChain;
	
	[SerializeField]
	Sprite m_layerChestOpen;
	
	[SerializeField]
	Sprite m_layerCrowbarInWindow;
	
	[SerializeField]
	Sprite m_layerPaperInWindow;
	
	[SerializeField]
	Sprite m_layerSponge;
	
	[SerializeField]
	Sprite m_layerChainYellow;
	
	[SerializeField]
	Sprite m_layerChainGreen;
	
	[SerializeField]
	Sprite m_layerSpider;
	
	[SerializeField]
	Sprite m_layerGerbertDay;
	
	[SerializeField]
	Sprite m_layerGlove;

    [SerializeField]
    Sprite m_layerGlove2;

    [SerializeField]
    Sprite m_layerGlue;

    [SerializeField]
    Sprite m_layerGlue2;
	
	[SerializeField]
	GameContainer m_deepFade;

    [SerializeField]
    LocalizedText m_fadeText;
	
	/// <summary>
	/// Set by ShowFade and null until a fade has been started; the Space cheat sets it to fire at
	/// once.
	/// </summary>
	Timer m_fadeTimer;
	
	[SerializeField]
	float m_deepFadeDuration = 3f;

	public override void Awake()
	{
		base.Awake();
		
		// At night the scene's music atmosphere is switched; in day it keeps whatever value
		// base.Awake left.
		if( (bool)GameState.Get(GS_LOCATION_10_IN_NIGHT, false) )
		{
			m_musicAtmosphere = Screen.MusicAtmosphere.Night;
		}

        // Glove and glue layers start hidden. Only the night branch of ValidateLayers ever makes
        // them visible, so they stay hidden in day mode.
        m_layerGlove.Hide();
        m_layerGlove2.Hide();
        m_layerGlue.Hide();
        m_layerGlue2.Hide();
        
		// Day mode sets up the day links and hides the Gerbert zone and the night portal.
		if( !(bool)GameState.Get(GS_LOCATION_10_IN_NIGHT, false) )
		{
			CreateZoomLink( m_zoneZoomWeaponOil, "10_zoom_weapon_oil");
			CreateZoomLink( m_zoneZoomSword, "10_zoom_sword" );
			CreateFSZoomLink( m_zoneHo, "10_order_den_ho", Cursor.Type.Zoom );
			CreateMGLink( m_zoneMgSpider, "10_mg_spider", Cursor.Type.Zoom );
			CreateFSZoomLink( m_zoneZoomWaterfall, "10_zoom_waterfall", Cursor.Type.Zoom);
			CreateLevelLink( m_portal11Day, "11_street_day", Cursor.Type.MoveLeft );
			
			m_zoneGerbert.Hide();
			m_portal11Night.Hide();
		}
		else
		{
			// Night mode gets only the street-night portal. All day zones and props are hidden,
			// and the chest is shown open.
			CreateLevelLink( m_portal11Night, "11_street_night", Cursor.Type.MoveLeft );
			
			m_portal11Day.Hide();
			m_zoneMgSpider.Hide();
			m_zoneZoomWeaponOil.Hide();
			m_zoneZoomSword.Hide();
			m_zoneHo.Hide();
			m_zoneZoomWaterfall.Hide();
			
			m_layerChain.Hide();
			m_layerChestOpen.Show();
			m_layerCrowbarInWindow.Hide();
			m_layerPaperInWindow.Hide();
			m_animationDay.StopAndHide();
			m_layerSponge.Hide();
			m_layerChain.Hide();
			m_layerChainGreen.Hide();
			m_layerChainYellow.Hide();
			m_layerSpider.Hide();
			m_layerGerbertDay.Hide();
		}
		
		// The table and window zooms exist in both modes.
		CreateFSZoomLink( m_zoneZoomTable, "10_zoom_table", Cursor.Type.Zoom);
		CreateZoomLink( m_zoneZoomWindow, "10_zoom_window" );
	}

	public override void Start()
	{
		// Read before base.Start, so the value reflects earlier entries and not a flag set during
		// this start-up. FirstVisit sets this flag.
		bool firstFadeDisplayed = GameState.Has(GS_FIRST_FADE_DISPLAYED);
		base.Start();
		
		if (GameState.Has("10_waterfall_mirror_used"))
		{
			// The mirror flag is consumed here, so the dressed or not-dressed tip appears once for
			// each use of the mirror.
			GameState.Remove("10_waterfall_mirror_used");			
			if (DressingRoom.IsCompleteDressing("nurse"))
				ShowTip("10_marla_dressed");
			else
				ShowRandomTip("10_marla_not_dressed_1", "10_marla_not_dressed_2");
		}
		
		ShowTipOnClick( m_zoneTipNoDressed, "10_marla_not_dressed_1", "10_marla_not_dressed_2" );		
		
		// SetIfNot succeeds only while the flag is unset, so the escape movie plays on the first
		// night entry only.
		if (GameState.Has(GS_LOCATION_10_IN_NIGHT) && GameState.SetIfNot(GS_26_ESCAPE_MOVIE_PLAYED))
		{
			SetNeedToVisitScene("10_zoom_table");
			
			Movie movie2 = PlayDialogMovie (MOVIE_26_ESCAPE, MOVIE_DURATION_26_ESCAPE, "26_escape.srt", "movie_voice/26_escape", "");
			// After the escape movie, the zone ambience starts, the fade text is switched to its
			// night text and rebuilt, and the deep fade runs. The fade destroys its own objects
			// when it ends.
			movie2.onFinish += delegate {		
				PlayInternoise( "10/10_zone_main" );
                m_fadeText.TextId = "10_deep_fade_night";
                m_fadeText.Rebuild();
				ShowFade();
			};
		}
		else
		if (!GameState.Has(GS_LOCATION_10_IN_NIGHT)  )
		{
			// On day entries after the first-visit fade, the fade objects are no longer needed.
			// Before that they are kept for the ShowFade call in FirstVisit.
			if (firstFadeDisplayed)
			{
				m_deepFade.Destroy();
				m_fadeText.Destroy();
			}
		}
		else
		if (GameState.Has(GS_LOCATION_10_IN_NIGHT))
		{
			PlayInternoise( "10/10_zone_main" );
			// On later night entries the escape movie has already played, so the fade objects are
			// dropped.
			if (GameState.Has(GS_26_ESCAPE_MOVIE_PLAYED))
			{
				m_deepFade.Destroy();
				m_fadeText.Destroy();
			}
		}
		
		if ((bool)GameState.Get(GS_LOCATION_10_IN_NIGHT, false))
		{
			m_zoneGerbert.cursor = Cursor.Type.HandAnimated;
			m_zoneGerbert.onMouseClick += delegate(MouseResponder responder) {
				// A click with no tool selected plays the waiting dialog. Setting the flag when it
				// finishes makes later clicks play the short second clip.
				if (GenericPanel<InventoryPanel>.instance.activeTool == null)
				{
					Movie movie = PlayDialogMovie( this.GetMovieName(), this.GetMovieDuration(), this.GetSubtitleName(), this.GetMovieVoice() );
					movie.onFinish += delegate {
						GameState.SetIfNot(GS_FIRST_DIALOG_COMPLETE);
					};
				}
			};
			AddApplyToolTask("25_map", (GameElement)m_zoneGerbert, delegate(Task task)
            {
				// On the first application the map flag is set, a journal page is added and the
				// after-map movie plays. When the movie ends, ValidateLayers hides Gerbert now
				// that the map counts as used, and the scissors are added and shown.
				if (!task.complete)
				{
					GameState.Set(GS_MAP_APPLAYED);
					Screen.AddPageToJournal("chapter_04/10_gerbert_note");
					Movie movie = PlayDialogMovie (MOVIE_GERBERT_AFTER_MAP, MOVIE_DURATION_GERBERT_AFTER_MAP, SUBTITLE_AFTER_MAP, "movie_voice/10_gerbert_after_map");
					movie.onFinish += delegate {
						
						ValidateLayers();
						
						var tool = Tools.Add("10_scissor");
						
						ToolFoundScreen.Show(tool);						
					};
				}
			});
		}
		
		ValidateLayers();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		
		// F8 sets the night flag, but Awake and Start have already read it, so only later
		// ValidateLayers calls and the next load see the change. Space makes a pending fade timer
		// fire at once.
		if(App.CHEATS_ENABLED)
		{
			if( Input.GetKeyDown(KeyCode.F8) )
			{
				GameState.SetIfNot(GS_LOCATION_10_IN_NIGHT);
			}
			
			if( Input.GetKeyDown(KeyCode.Space) && m_fadeTimer != null )
			{
				m_fadeTimer.timeToFire = 0f;
			}
		}
	}


	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}
	
	/// <summary>
	/// Each day prop layer stays visible until its item is found or taken. At night the glove and
	/// glue layers follow the "10_glove" tool. For example, if "12_glu_glove" was used and
	/// "10_glove" is not held, both glue layers show; once "10_glove" is held, every glove and glue
	/// layer and the table zoom hide.
	/// </summary>
	public override void ValidateLayers()
	{
		base.ValidateLayers();
		
		if( !(bool)GameState.Get(GS_LOCATION_10_IN_NIGHT, false) )
		{
			m_layerChainGreen.visible = !GameState.Has("10_zoom_sword_chainlet_found");
			m_layerChainYellow.visible = !GameState.Has("10_zoom_table_chainlet_found");
			m_layerSponge.visible = !Tools.Have("10_sponge");
			m_layerChain.visible = !GameState.Has("10_zoom_weapon_chainlet_found");
			m_layerCrowbarInWindow.visible = !Tools.Have("10_mini_crowbar");
			m_layerPaperInWindow.visible = GameState.Has("10_zoom_window_paper_flew") && !GameState.Has("10_zoom_window_paper_found");
			m_layerChestOpen.visible = GameState.Has("10_ho_cover_opened");
			
			m_zoneMgSpider.visible = !GameState.Has("10_mg_spider_complete");
			m_layerSpider.visible = !GameState.Has("10_mg_spider_complete");
			m_zoneHo.visible = !GameState.Has("10_order_den_ho_complete");
			m_zoneZoomWindow.visible = !Tools.Have("10_mini_crowbar");
			// These turn on nurse dressing in opposite ways: the waterfall zoom is offered until
			// Marla is dressed, and then the street-day portal appears instead.
			m_portal11Day.visible = DressingRoom.IsCompleteDressing("nurse");
			m_zoneZoomWaterfall.visible = !DressingRoom.IsCompleteDressing("nurse");
			// The not-dressed tip zone appears only once the spider mini-game is complete and
			// Marla is still not dressed.
			m_zoneTipNoDressed.visible = !DressingRoom.IsCompleteDressing("nurse") && GameState.Has("10_mg_spider_complete");
		}
		else
		{
			m_zoneTipNoDressed.Hide();
			m_zoneGerbert.visible = !Tools.AlreadyBeenUsed("25_map");
			m_zoneZoomTable.visible = !Tools.Have("10_glove");
			m_layerGlue.visible = Tools.AlreadyBeenUsed("12_glu_glove") && !Tools.Have("10_glove");
			m_layerGlove.visible = !Tools.Have("10_glove");
            m_layerGlove2.visible = Tools.AlreadyBeenUsed("26_climbing_glove") && !Tools.Have("10_glove");
            // Copies the glue layer's result, so it must come after that assignment.
            m_layerGlue2.visible = m_layerGlue.visible;
		}
		
		// The night Gerbert animation shows in night mode only, and only until the map has been
		// used.
		m_animGerbertNight.visible = (bool)GameState.Get(GS_LOCATION_10_IN_NIGHT, false) && !Tools.AlreadyBeenUsed("25_map");
		
		m_zoneZoomSword.visible = !GameState.Has("10_mg_spider_complete");
	}

	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
		
		if (!GameState.Has(GS_LOCATION_10_IN_NIGHT))
		{
			// The flag is set before the movie, so the Start check on later entries destroys the
			// fade objects.
			GameState.Set(GS_FIRST_FADE_DISPLAYED);	
			
			Movie movie = PlayMovieWithSound(MOVIE_FIRST_VISIT, MOVIE_DURATION_FIRST_VISIT, "movie_sound/10_first_visit");
			movie.onFinish += delegate {

				// In demo or survey builds for the publisher checked here, the visit ends the
				// survey. Input is blocked, the panels are hidden, a message is shown, and
				// dismissing it plays the promo movie and then quits the application.
				if ((App.DEMO || App.SURVEY) && App.PUBLISHER == App.Publisher.SOLVELIX)
                {
                    GameState.Set("survey_complete");
                    AppState.Set("survey_complete", true);
                    m_inputBlocker.Show();
                    IngamePanel.HideDynamically();
                    
                    // The 0.3-second delay runs before the inventory is hidden and the message
                    // appears.
                    AddTimer(0.3f, delegate(Timer t)
                    {
                        GenericPanel<InventoryPanel>.Hide();
                        MessageDialog.DoShow(
                            "solvelix_survey_screen",
                            Localization.GetString("end_of_survey_solvelix"),
                            delegate(MessageDialog dial)
                            {                                
                                Movie m = PlayMovieWithSound(MainMenuScreen.s_promoMovie, MainMenuScreen.s_promoMovieDuration, "movie_sound/promo");
                                
                                m.onFinish += delegate()
                                {
                                    App.s_needToOpedSolvelixDemoLink = false;                                    
                                    UnityEngine.Application.Quit();                                    
                                };
                            });
                    });
                }
                else
                {

                    // In normal builds the ambience starts and the deep fade runs. When the fade
                    // ends, the first-visit tip appears and the view scrolls left smoothly.
                    PlayInternoise("10/10_zone_main");
                    
                    ShowFade(() =>
                        {
                            
                            ShowTip("10_on_first_visit");
                            
                            TryToScroolLocationLeft(true);
                        });

                }
			};
		}
	}

    protected override void Revisit(Scene scene)
    {
        // Only day revisits are handled here. The survey branch matches FirstVisit without the
        // delay; otherwise the zone sound plays looped.
        base.Revisit(scene);

        if (!GameState.Has(GS_LOCATION_10_IN_NIGHT))
        {            
            if ((App.DEMO || App.SURVEY) && App.PUBLISHER == App.Publisher.SOLVELIX)
            {
                GameState.Set("survey_complete");
                AppState.Set("survey_complete", true);
                m_inputBlocker.Show();
                IngamePanel.HideDynamically();

                MessageDialog.DoShow(
                    "solvelix_survey_screen",
                    Localization.GetString("end_of_survey_solvelix"),
                    delegate(MessageDialog dial)
                    {
                        Movie m = PlayMovieWithSound(MainMenuScreen.s_promoMovie, MainMenuScreen.s_promoMovieDuration, "movie_sound/promo");

                        m.onFinish += delegate ()
                        {
                            App.s_needToOpedSolvelixDemoLink = false;
                            UnityEngine.Application.Quit();
                        };
                    });
            }
            else
            {
                PlaySound("10/10_zone_main", true);
            }
        }       
    }


    /// <summary>
    /// The text waits 0.5 s, then shows and fades in over 1 s. After m_deepFadeDuration the text
    /// fades out over 1 s while the fade waits 1.5 s and then fades out over 0.25 s. Both objects
    /// are then destroyed, the in-game panel returns and onFinish runs. With the default 3 s that
    /// totals about 4.75 s. Since the objects are destroyed, a second call in the same load has
    /// nothing to show.
    /// </summary>
    private void ShowFade(Action onFinish = null)
    {
        IngamePanel.HideDynamically();
        m_deepFade.Show();
        m_fadeText.RunAction(Actions.Sequence.Create(
            Actions.Nop.Create(0.5f),
            Actions.Show.Create(),
            Actions.FadeIn.Create(1.0f)
            ));
        
        m_fadeTimer = AddTimer( m_deepFadeDuration,  delegate(Timer t)
        {
            m_deepFade.RunAction(
                Actions.Sequence.Create(
                    Actions.CallFunc.Create(
                        delegate ()
                        {
                            m_fadeText.RunAction( Actions.FadeOut.Create(1.0f));
                        }),
                    Actions.Nop.Create(1.5f),
                    Actions.FadeOut.Create(0.25f),
                    Actions.CallFunc.Create(
                        delegate()
                        {
                            m_fadeText.Destroy();
                            m_deepFade.Destroy();
                            IngamePanel.ShowDynamically();
                            if (onFinish != null)
                                onFinish();
                        })
                    ));
        });
    }
    
    
    private void TryToScroolLocationLeft(bool smoothly = false)
    {        
        // Has no effect at night. A smooth scroll targets -(SceneWidth - ScreenWidth) / 2; for
        // example, a 2048-wide scene on a 1024-wide screen gives -512. Otherwise the position
        // jumps straight to m_scrollLeftDistance.
        if (!GameState.Has(GS_LOCATION_10_IN_NIGHT))
        {
            if (smoothly)
                ScrollTo(-(SceneWidth - App.ScreenWidth) / 2f, null);
            else
                transform.SetX(m_scrollLeftDistance);           
        }
    }
    
	/// <summary>
	/// Hint order is the base result first, then the window zoom if it is visible and clickable,
	/// then the dressing region while dressing is active, then the street portal. A portal hint
	/// also records the transition and portal-name flags. At night the night portal is returned
	/// without a visibility check.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		Vector2? imp = base.GlobalHintCandidate();
		if (imp != null)		
			return imp;
		
		if (m_zoneZoomWindow.visible && !m_zoneZoomWindow.ignoreMouse)
			return m_zoneZoomWindow.globalPos;
	
		if (DressingRoom.IsActive)
		    return IngamePanel.instance.dressingRegion.globalPos;
		
		
		if (!GameState.Has(GS_LOCATION_10_IN_NIGHT))
		{
			if (m_portal11Day.visible)
			{
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", m_portal11Day.name);
				return m_portal11Day.globalPos;
			}
		}
		else
		{
            GameState.Set("is_transition_hinted");
            GameState.Set("is_portal_hinted", m_portal11Night.name);
            return m_portal11Night.globalPos;
		}
		
		return null;
	}
}
