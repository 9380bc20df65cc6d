/*
 * Main scene of the location. Awake builds the navigation links and hides everything the story
 * reveals later. Start then registers a chain of trigger tasks: the video zone plays the intro and
 * reveals Gerbert, and Gerbert's zone plays the dialog and reveals the zoom zones, the lion and
 * key animations, and the wrench. ValidateLayers derives the rest of the scene from Tools and
 * GameState. It runs at Start and after every zoom closes, because the zoom scenes set the flags
 * it reads. GlobalHintCandidate adds portal hints when the base class has none.
 */
using System;
using Actions;
using UnityEngine;

public class Scene_03_dedlock : QuestScene
{
    public const string GS_DIALOG_WITH_GERBERT_PLAYED = "03_dialog_with_gerbert_played";
    public const string GS_WATER_FLOWED_OUT = "03_water_flowed_out";
    public const string GS_FIRST_VIDEO_ALREADY_PLAYED = "03_dedlock_first_video_already_played";
    public const string GS_MOVIE_WATER_OUTFLOW_FROM_BARREL_ALREADY_PLAYED = "03_dedlock_movie_water_outflow_water_from_barrel_already_played";
    public const string GS_WATER_FLOW_FROM_LION = "03_dedlock_water_flow_from_lion";
    private const string MOVIE_03_FIRST_VISIT = "03_first_visit";
    private const float MOVIE_DURATION_03_FIRST_VISIT = 13f;
    private const string MOVIE_03_DIALOG_WITH_GERBERT = "03_dialog_with_gerbert";
    private const float MOVIE_DURATION_03_DIALOG_WITH_GERBERT = 15f;
    /// <summary>
    /// Base name of the barrel outflow movie. ValidateLayers appends SUFFIX_UP or SUFFIX_DOWN,
    /// giving '03_lok_barrel_tabe_down' once the spoon has been used.
    /// </summary>
    private const string MOVIE_WATER_OUTFLOW_FROM_BARREL = "03_lok_barrel_tabe_";
    private const string SUFFIX_UP = "up";
    private const string SUFFIX_DOWN = "down";
    private const float MOVIE_DURATION_OUTFLOW_FROM_BARREL = 3f;
    
    [SerializeField]
    private ActiveZone m_portalBack;
    [SerializeField]
    private ActiveZone m_portalMgWaterChanels;
    [SerializeField]
    private ActiveZone m_zonePlayVideo;
    [SerializeField]
    private ActiveZone m_zoneTipGrates;
    [SerializeField]
    private ActiveZone m_zoneTryToApplyRope;
    [SerializeField]
    private ActiveZone m_zoneZoomBarrelBig;
    [SerializeField]
    private ActiveZone m_zoneZoomGrate;
    [SerializeField]
    private ActiveZone m_zoneZoomLion;
    [SerializeField]
    private ActiveZone m_zoneZoomSingboard;
    [SerializeField]
    private ActiveZone m_zoneFindRing;
    [SerializeField]
    private ActiveZone m_zoneZoomGerbert;

    [SerializeField]
    private CompositionSequence m_animMouse;
    [SerializeField]
    private CompositionSequence m_animDrop1;
    [SerializeField]
    private CompositionSequence m_animDrop2;
    [SerializeField]
    private CompositionSequence m_animDrop3;
    [SerializeField]
    private CompositionSequence m_animDrop4;
    [SerializeField]
    private CompositionSequence m_animFire;
    [SerializeField]
    private CompositionSequence m_animPuddle;
    [SerializeField]
    private CompositionSequence m_animLion;
    [SerializeField]
    private Sprite m_animWaterStream;
    [SerializeField]
    private CompositionSequence m_animGerbertIdle;
    [SerializeField]
    private CompositionSequence m_animGuardGlow;
    [SerializeField]
    private CompositionSequence m_animationKey;
    [SerializeField]
    private Sprite m_layerCork;
    [SerializeField]
    private Sprite m_layerTab;
    [SerializeField]
    private Sprite m_layerRing;
    [SerializeField]
    private Sprite m_layerFloorGrate;
    [SerializeField]
    private Sprite m_layerScoop;
    [SerializeField]
    private Sprite m_layerTabDown;
    [SerializeField]
    private Sprite m_layerTabDownShadow;
    [SerializeField]
    private Sprite m_layerGrateAll;
    [SerializeField]
    private Sprite m_layerWayLeft;
    [SerializeField]
    private Sprite m_layerWayLeftShadow;
    [SerializeField]
    private Sprite m_layerWayRight;
    [SerializeField]
    private Sprite m_layerWayRightShadow;
    [SerializeField]
    private Sprite m_layerHandleDown;
    [SerializeField]
    private Sprite m_layerHandleUp;
    [SerializeField]
    private Sprite m_layerWrench;
    [SerializeField]
    private Sprite m_layerWaterTank;
    [SerializeField]
    private Sprite m_layerGrateSprite;
    [SerializeField]
    private ColorPlane m_planeFade;
    [SerializeField]
    private GameContainer m_whileNoActionsContainer;

    /// <summary>
    /// Creates the portal and zoom links, then hides every zone and layer that Start or
    /// ValidateLayers later decides to show.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        CreateLevelLink(m_portalBack, "02_prison_corridor", true, Cursor.Type.MoveDown);
        CreateZoomLink(m_zoneZoomBarrelBig, "03_zoom_barrel_big");
        CreateZoomLink(m_zoneZoomGrate, "03_zoom_grate");
        CreateZoomLink(m_zoneZoomLion, "03_zoom_lion");
        CreateZoomLink(m_zoneZoomSingboard, "03_zoom_singboard");
        CreateMGLink(m_portalMgWaterChanels, "03_mg_channels", Cursor.Type.Zoom);
        
        m_animWaterStream.Hide();
        m_layerRing.Hide();
        m_animPuddle.Hide();
        m_animLion.Stop();
        m_animFire.Play();
        m_animGerbertIdle.StopAndHide();
        m_animGuardGlow.StopAndHide();
        m_animationKey.StopAndHide();
        m_zoneFindRing.Hide();
        m_zoneZoomBarrelBig.Hide();
        m_zoneZoomGrate.Hide();
        m_zoneZoomLion.Hide();
        m_zoneZoomSingboard.Hide();
        m_portalMgWaterChanels.Hide();
        m_layerGrateAll.Hide();
        m_layerWayLeft.Hide();
        m_layerWayLeftShadow.Hide();
        m_layerWayRight.Hide();
        m_layerWayRightShadow.Hide();
        m_zoneTipGrates.Hide();
        

        // Starts the ambient mouse and drip animations; the drips pass an empty sound name.
        PlayRandomAnimationWithWait(m_animMouse, "common/animals/mouses", 0f, 5f, 40f, MOVIE_DURATION_03_DIALOG_WITH_GERBERT);
        
        PlayRandomAnimationWithWait(m_animDrop1, string.Empty, 0f, 1f, 5f, 3f);
        PlayRandomAnimationWithWait(m_animDrop2, string.Empty, 0f, 3f, 5f, 3f);
        PlayRandomAnimationWithWait(m_animDrop3, string.Empty, 0f, 8f, 5f, 3f);
        PlayRandomAnimationWithWait(m_animDrop4, string.Empty, 0f, 0.5f, 5f, 3f);
    }

    public override void Start()
    {
        base.Start();

        // Removed on every Start so ValidateLayers can set it again and restart the looping water
        // sound once the lion haft flag exists.
        GameState.Remove(GS_WATER_FLOW_FROM_LION);

        PlayInternoise("03/03_internoise");

        // The first click plays the intro movie and records its flag and journal pages; when the
        // movie ends it reveals Gerbert, the guard glow, the key and the grate and way layers.
        // Once the task is complete, the else branch shows the same things at once. The grate
        // layer there stays hidden after the catacombs have been visited.
        AddTriggerTask(m_zonePlayVideo, task =>
        {
            m_whileNoActionsContainer.Hide();
            m_zonePlayVideo.Hide();
            if(!task.complete)
            {
                Screen.AddPageToJournal("chapter_01/03_dedlock_video_note");
                GameState.Set(GS_FIRST_VIDEO_ALREADY_PLAYED, true);
                var movie = PlayDialogMovie(MOVIE_03_FIRST_VISIT, MOVIE_DURATION_03_FIRST_VISIT,
                    "03_first_visit.srt", "movie_voice/03_first_visit",
                    "movie_sound/03_first_visit"
                    );
                movie.onFinish += delegate
                {
                    m_animGerbertIdle.ShowAndPlay();
                    m_animGuardGlow.ShowAndPlay();
                    m_animationKey.Show();
                    m_animationKey.Rewind();
                    m_layerGrateAll.Show();
                    m_layerWayLeft.Show();
                    m_layerWayLeftShadow.Show();
                    m_layerWayRight.Show();
                    m_layerWayRightShadow.Show();
                };
                Screen.AddPageToJournal("map/map_01_04");
            }
            else
            {               
                m_animGerbertIdle.ShowAndPlay();
                m_animGuardGlow.ShowAndPlay();
                m_animationKey.Show();
                m_animationKey.Rewind();
                m_layerGrateAll.visible = !GameState.Has("04_catacombs_visited");
                m_layerWayLeft.Show();
                m_layerWayLeftShadow.Show();
                m_layerWayRight.Show();
                m_layerWayRightShadow.Show();
            }
        }, Cursor.Type.MoveUp);

        ShowTipOnClick(m_zoneTipGrates, "03_on_grates_click");

        // The first click plays the Gerbert dialog over the fade plane. When it ends, the plane
        // fades and is destroyed, the zoom zones and channel portal appear, and the lion animation
        // plays. On revisits the plane is destroyed at once and each zoom zone shows unless its
        // '_disabled' flag exists.
        AddTriggerTask(m_zoneZoomGerbert, task =>
        {
            m_zoneZoomGerbert.Hide();
            m_animGerbertIdle.StopAndHide();
            m_zoneTipGrates.Show();
            if(!task.complete)
            {
                m_planeFade.Show();
                Screen.AddPageToJournal("chapter_01/03_dedlock_dialog_note");
                GameState.Set(GS_DIALOG_WITH_GERBERT_PLAYED, true);
				var movie = PlayDialogMovie(MOVIE_03_DIALOG_WITH_GERBERT, MOVIE_DURATION_03_DIALOG_WITH_GERBERT, 
                    "03_dialog_with_gerbert_1.srt", "movie_voice/03_dialog_with_gerbert",
                    "movie_sound/04_dialog_with_gerbert"
                    );
                movie.onFinish += delegate
                {
                    m_planeFade.RunAction(Sequence.Create(Actions.FadeOut.Create(0.7f), CallFunc.Create(m_planeFade.Destroy)));
                    m_zoneZoomBarrelBig.Show();
                    m_zoneZoomLion.Show();
                    m_zoneZoomSingboard.Show();
                    m_portalMgWaterChanels.Show();
                    
                    PlayAnimWithSound(m_animLion, "03/03_dedlock_lion", false)
                        .onFinish += finish =>
                        {
                            ShowTip("03_after_lion_animation_finished");
                            m_animationKey.ShowAndPlay();
                            // Subscribed only after the lion animation ends, so the wrench and
                            // grate zoom appear after both animations.
                            m_animationKey.onFinish += f =>
                            {
                                m_layerWrench.Show();
                                m_zoneZoomGrate.Show();
                            };
                        };
                };
            }
            else
            {
                m_planeFade.Destroy();
                
                m_zoneZoomBarrelBig.visible = !GameState.Has("03_zoom_barrel_big_disabled");
                m_zoneZoomGrate.visible = !GameState.Has("03_zoom_grate_disabled");
                m_zoneZoomLion.visible = !GameState.Has("03_zoom_lion_disabled");
                m_zoneZoomSingboard.visible = !GameState.Has("03_zoom_singboard_disabled");
                m_portalMgWaterChanels.Show();
                m_animLion.Rewind();
                m_animLion.Rewind(true);
                m_animationKey.Rewind();
                m_animationKey.Rewind(true);
                m_layerWrench.Show();
            }
        }, Cursor.Type.Zoom);
        
        AddFindToolTask("03_ring", m_layerRing.gameObject, m_zoneFindRing);
        
        // Registers no tool and no callback, so only the wrong-tool handler does anything: it
        // shows a tip when the active tool is the dirty rope.
        AddApplyToolTask(string.Empty, m_zoneTryToApplyRope, null, Cursor.Type.Default, false)
            .onWrongTool = task =>
            {
                if(InventoryPanel.instance.activeTool != null &&InventoryPanel.instance.activeTool.name == "02_dirty_rope")
                {
                    ShowTip("03_on_try_to_apply_dirty_rope_on_water");
                }
            };

        // The sparkle child is looked up by 'sparcle_' plus the zone name and hidden if present.
        if(m_zoneTryToApplyRope.GetComponentInChild<Sprite>("sparcle_" + m_zoneTryToApplyRope.name) != null)
        {
            m_zoneTryToApplyRope.GetComponentInChild<Sprite>("sparcle_" + m_zoneTryToApplyRope.name).Hide();
        }
        
        ValidateLayers();
    }

    /// <summary>
    /// Re-evaluates the layers after each zoom closes, because the zoom scenes set the flags
    /// ValidateLayers reads.
    /// </summary>
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    /// <summary>
    /// Recomputes layer and zone visibility from Tools and GameState. One-off effects are guarded
    /// by SetIfNot flags so they fire once. It runs on Start and after every zoom, so every branch
    /// must tolerate repeated runs.
    /// </summary>
    public override void ValidateLayers()
    {
		base.ValidateLayers();

		// After the corkscrew has been used, the puddle appears. The first pass also plays the
		// puddle and adds the cork through the tool-found screen; later passes only show it.
		if(Tools.AlreadyBeenUsed("02_corkscrew"))
		{
			if(!Tools.Have("03_cork"))
			{
				m_animPuddle.ShowAndPlay();
				ToolFoundScreen.Show(Tools.Add("03_cork"), action => { });
				
			}
			else
			{
				m_animPuddle.Show();
			}
		}

		m_layerCork.visible = !Tools.Have("03_cork");

        // Once the ring is owned, its layer keeps whatever visibility it had; before that, the
        // layer follows cork ownership.
        if(!Tools.Have("03_ring"))
        {
            m_layerRing.visible = Tools.Have("03_cork");
        }

        m_layerWaterTank.visible = Tools.AlreadyBeenUsed("03_ring") && !GameState.Has("03_mg_channels_complete");
        m_layerGrateSprite.visible = !GameState.Has("03_mg_channels_complete");
		
		m_layerScoop.visible = !Tools.Have("03_scoop");
		m_layerTab.visible = !Tools.AlreadyBeenUsed("01_spoon");
		m_layerTabDown.visible = Tools.AlreadyBeenUsed("01_spoon");
		m_layerTabDownShadow.visible = Tools.AlreadyBeenUsed("01_spoon");
		m_zoneFindRing.visible = Tools.Have("03_cork") && !Tools.Have("03_ring");
		m_zoneZoomGerbert.visible = !GameState.Has("04_catacombs_visited");

        // The lion zoom sets the haft-off flag. Turning it into '03_zoom_lion_disabled' keeps the
        // lion zoom zone hidden on revisits, and the first pass that sees this shows the water
        // tip.
        if(GameState.Has(Scene_03_zoom_lion.GS_03_ZOOM_LION_ANIM_HAFT_OFF_PLAYED))
        {
            GameState.SetIfNot("03_zoom_lion_disabled", true);
        }

        if(GameState.Has("03_zoom_lion_disabled"))
        {
            if(GameState.SetIfNot(GS_WATER_FLOWED_OUT, true))
            {
                ShowTip("03_after_flow_out_water_from_lion");
            }
            m_animWaterStream.Show();
        }

        // The && short-circuits, so SetIfNot runs only once the barrel zoom is disabled, and the
        // movie plays just once. With the spoon used, the movie name becomes
        // '03_lok_barrel_tabe_down', and the matching sound stops when it finishes.
        if(GameState.Has("03_zoom_barrel_big_disabled") && GameState.SetIfNot(GS_MOVIE_WATER_OUTFLOW_FROM_BARREL_ALREADY_PLAYED, true))
        {
            string soundToPlay = string.Empty;
            if (Tools.AlreadyBeenUsed("01_spoon"))
            {
            soundToPlay = "movie_sound/03_lok_barrel_tabe_down";
            }
            else
            {
            soundToPlay = "movie_sound/03_lok_barrel_tabe_up";
            }
            var m = PlayMovieWithSound(MOVIE_WATER_OUTFLOW_FROM_BARREL 
        						+ 	(Tools.AlreadyBeenUsed("01_spoon")? SUFFIX_DOWN : SUFFIX_UP),
                                   MOVIE_DURATION_OUTFLOW_FROM_BARREL,
                                   soundToPlay);
            m.onFinish += () =>
            {
                ShowTip("03_after_water_out");
                if (Tools.AlreadyBeenUsed("01_spoon"))
                {
                StopSound("movie_sound/03_lok_barrel_tabe_down");
                }
                else
                {
                StopSound("movie_sound/03_lok_barrel_tabe_up");
                }
            };
        }
        
        // The switcher flag defaults to false, so until the channel puzzle sets it, the up handle
        // shows and the down handle hides.
        m_layerHandleDown.visible = (bool)GameState.Get("03_mg_water_chanels_switcher_on", false);
        m_layerHandleUp.visible = !(bool)GameState.Get("03_mg_water_chanels_switcher_on", false);

        // &= can only hide these layers. Once the channels are complete they stay hidden, and this
        // line never makes them visible.
        m_layerFloorGrate.visible &= !GameState.Has("03_mg_channels_complete");
        m_animWaterStream.visible &= !GameState.Has("03_mg_channels_complete");

        m_layerWrench.visible = !Tools.Have("03_wrench") && GameState.Has(GS_FIRST_VIDEO_ALREADY_PLAYED);

        // Start removes GS_WATER_FLOW_FROM_LION, so the looping water sound starts once per scene
        // load after the haft-off flag is set.
        if(GameState.Has(Scene_03_zoom_lion.GS_03_ZOOM_LION_ANIM_HAFT_OFF_PLAYED) && GameState.SetIfNot(GS_WATER_FLOW_FROM_LION, true))
        {
            PlaySound("03/03_dedlock_water", true);
        }

        // The rope zone is available only after the barrel outflow movie has started.
        m_zoneTryToApplyRope.visible = GameState.Has(GS_MOVIE_WATER_OUTFLOW_FROM_BARREL_ALREADY_PLAYED);
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);

        ShowTip(MOVIE_03_FIRST_VISIT);
    }

    /// <summary>
    /// When the base class has no hint, points to the channel portal once the catacombs goal is
    /// complete. Otherwise it points to the back portal when the dirty rope is held and the clean
    /// rope is ready. Either way it records which portal was hinted.
    /// </summary>
    public override Vector2? GlobalHintCandidate()
    {
        var result = base.GlobalHintCandidate();

        if(result == null)
        {
			if(Navigation.IsCompleted(Navigation.GO_TO_CATACOMBS))
			{
				result = m_portalMgWaterChanels.globalPos;
				GameState.Set(TransitionIsHinted);
				GameState.Set(PortalIsHinted, m_portalMgWaterChanels.name);
			}
			else if(Tools.Have(Tools.DIRTY_ROPE) && Tools.ReadyToUse(Tools.CLEAN_ROPE))
			{
				result = m_portalBack.globalPos;
				GameState.Set(TransitionIsHinted);
				GameState.Set(PortalIsHinted, m_portalBack.name);
			}
        }

        return result;
    }
}
