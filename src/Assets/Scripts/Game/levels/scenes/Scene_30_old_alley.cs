/*
 * Runs the old alley scene, where the player must open a leaf screen before the rest of the alley
 * becomes usable. Awake registers the level and zoom links and hides everything behind the leaves.
 * Start wires a two-stage leaf reveal: the first zone plays the opening animation, and only a
 * completed "bush" dressing lets it stay open and expose the second zone. Triggering that second
 * zone removes the leaves, reveals the zooms and the stonetree portal, and on first completion
 * plays the alley movie. ValidateLayers keeps the quiver and berry sprites in step with flags set
 * by the two zoom scenes; it runs on Start and again each time a zoom closes.
 */
using System;
using UnityEngine;

public class Scene_30_old_alley : QuestScene 
{
    const string MOVIE_ALLEY = "30_alley";
    const float MOVIE_DURATION_ALLEY = 20f;

    /// <summary>
    /// Set only on the first, non-restored completion of the open-leaves task, just before the
    /// alley movie starts.
    /// </summary>
    public const string GS_ALLEY_FREE = "30_old_alley_alley_free";

    [SerializeField] ActiveZone portal_31_stonetree;
    [SerializeField] ActiveZone m_zoneZoomQuiver;
    [SerializeField] ActiveZone m_zoneZoomRoots;
    [SerializeField] ActiveZone m_portalBack;
    [SerializeField] ActiveZone m_zoneOpenLeaves;
    [SerializeField] ActiveZone m_zoneOpenLeavesFirst;

    [SerializeField] CompositionSequence m_animCultistSitIdle;
    [SerializeField] CompositionSequence m_animationOpenLeaves1;

    [SerializeField] Sprite m_layerBerries1;
    [SerializeField] Sprite m_layerBerries2;
    [SerializeField] Sprite m_layerBerries3;
    [SerializeField] Sprite m_layerBerries4;
    [SerializeField] Sprite m_layerQuiverBagEmpty;
    [SerializeField] Sprite m_layerQuiverClosed;
    [SerializeField] Sprite m_layerQuiverOpened;

    public override void Awake()
    {
        base.Awake();

        CreateLevelLink(portal_31_stonetree, "31_stonetree");
        CreateZoomLink(m_zoneZoomQuiver, "30_zoom_quiver");
        CreateZoomLink(m_zoneZoomRoots, "30_zoom_roots");
        CreateLevelLink(m_portalBack, "27_forest", true, Cursor.Type.MoveDown);

        // Held still so the leaves stay closed until the first zone is clicked.
        m_animationOpenLeaves1.Stop();

        // ValidateLayers in Start then overwrites the visibility of the two quiver layers hidden
        // here, using the saved state.
        m_zoneOpenLeaves.Hide();
        m_zoneZoomRoots.Hide();
        m_zoneZoomQuiver.Hide();
        portal_31_stonetree.Hide();
        m_layerQuiverBagEmpty.Hide();
        m_layerQuiverOpened.Hide();
    }


    public override void Start()
    {
        base.Start();

        PlaySound(m_sounds["internoise"]);
        PlaySound(m_sounds["fire_idle"], true);

        ValidateLayers();

        m_zoneOpenLeavesFirst.cursor = Cursor.Type.HandAnimated;

        // Adds the map page, blocks input and plays the opening animation. Without the completed
        // bush dressing, the leaves close again and this zone comes back, so the player can retry.
        AddTrigger(m_zoneOpenLeavesFirst, responder =>
        {
            Screen.AddPageToJournal("map/map_27_30");

            m_inputBlocker.Show();
            m_zoneOpenLeavesFirst.Hide();

            var n = PlayAnimWithSound(m_animationOpenLeaves1, m_sounds["open_leaves"]);
            n.onFinish += sequence => 
            {
                // Assigning null drops every handler on the leaf animation before it may be played
                // backwards below, so only the handler added there runs when the reverse finishes.
                m_animationOpenLeaves1.onFinish = null;

                if( DressingRoom.IsCompleteDressing("bush"))
                {
                    m_inputBlocker.Hide();
                    m_zoneOpenLeaves.Show();
                }

                else
                {
                    // Input stays blocked through the 2-second pause and the reverse playback, and
                    // is released only in the finish handler.
                    AddTimer(2f, x=>{
                        PlaySound(m_sounds["open_leaves"]);
                        m_animationOpenLeaves1.PlayBackwards();
                        m_animationOpenLeaves1.onFinish += compositionSequence => {
                            ShowTip("30_after_leaf_opened");
                            m_animationOpenLeaves1.onFinish = null;
                            m_inputBlocker.Hide();
                            m_zoneOpenLeavesFirst.Show();
                            m_inputBlocker.Hide();
                        };
                    });
                }
            };
        });

        // On entry with the dressing already complete, the first leaf step is skipped and the
        // final zone is offered directly.
        if(DressingRoom.IsCompleteDressing("bush"))
        {
            m_zoneOpenLeavesFirst.Hide();
            m_zoneOpenLeaves.Show();
        }

        AddTriggerTask(m_zoneOpenLeaves, task =>
        {
            m_zoneOpenLeaves.Hide();
            // From here on the leaf animation no longer exists, so nothing may touch
            // m_animationOpenLeaves1 after this task has run.
            Destroy(m_animationOpenLeaves1.gameObject);
            

            // Each zoom zone shows only while GameState lacks the flag named after that zoom.
            m_zoneZoomRoots.visible = !GameState.Has("30_zoom_roots");
            m_zoneZoomQuiver.visible = !GameState.Has("30_zoom_quiver");

            portal_31_stonetree.Show();
            if(!task.complete)
            {
                GameState.Set (GS_ALLEY_FREE);
                var movie = PlayDialogMovie(MOVIE_ALLEY, MOVIE_DURATION_ALLEY, "30_alley.srt", "movie_voice/30_alley","movie_sound/30_alley");
                // The sitting cultist is removed only when the movie ends, so it stays on screen
                // behind the movie.
                movie.onFinish += delegate {m_animCultistSitIdle.gameObject.SetActive(false);};
            }
            else
            {
                // Restore path: skips the movie and the flag and applies the movie's end state
                // immediately.
                m_animCultistSitIdle.gameObject.SetActive(false);
                m_zoneOpenLeavesFirst.Hide();
            }
        }, Cursor.Type.HandAnimated);

    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    /// <summary>
    /// Each layer follows one flag. For example, after the first two berries are plucked, only
    /// berry layers 3 and 4 show, and layer 4 disappears once "30_berries" is in the inventory.
    /// </summary>
    public override void ValidateLayers()
    {
        base.ValidateLayers();
        m_layerQuiverBagEmpty.visible = Tools.Have("30_crusher");
        m_layerQuiverClosed.visible = !GameState.Has(Scene_30_zoom_quiver.GS_COVER_OPENED);
        m_layerQuiverOpened.visible = GameState.Has(Scene_30_zoom_quiver.GS_COVER_OPENED);

        m_layerBerries1.visible = !GameState.Has(Scene_30_zoom_roots.GS_BERRY_FIRST_FOUND);
        m_layerBerries2.visible = !GameState.Has(Scene_30_zoom_roots.GS_BERRY_SECOND_FOUND);
        m_layerBerries3.visible = !GameState.Has(Scene_30_zoom_roots.GS_BERRY_THIRD_FOUND);
        m_layerBerries4.visible = !Tools.Have("30_berries");

    }

    /// <summary>
    /// The tip and journal note depend on whether the bush dressing was finished before the first
    /// arrival.
    /// </summary>
    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);

        if(!DressingRoom.IsCompleteDressing("bush"))
        {
            ShowTip("30_on_first_visit_with_leaf");
            Screen.AddPageToJournal("chapter_04/30_old_alley_note");
        }
        else
        {
            ShowTip("30_on_first_visit_with_suit");
        }
    }

    /// <summary>
    /// Used only when the base returns no hint. Checks run in order: an active dressing room points
    /// at the dressing button, then the back portal, then the stonetree portal. If none match, null
    /// is returned.
    /// </summary>
    public override Vector2? GlobalHintCandidate()
    {
        var hint = base.GlobalHintCandidate();
        if(hint == null)
        {
            if( DressingRoom.IsActive)
            {
                return IngamePanel.instance.DressingButtonPosition;
            }

            else if(   !DressingRoom.IsCompleteDressing("bush") ||
                       ( Tools.Have("32_snails") && Tools.Have("30_berries") && !Tools.Have("27_gears") ) ||
                       ( Tools.ReadyToUse("31_spiral") || ( Tools.AlreadyBeenUsed("31_spiral") && !Tools.Have("27_grow_up") ) ))
            {
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", m_portalBack.name);
                return m_portalBack.globalPos;
            }


            else if(   Tools.Have("30_crusher") && Tools.HaveAlive("29_spear") ||
                       ( Tools.HaveAlive("27_gears") || ( Tools.AlreadyBeenUsed("27_gears") && !Tools.ReadyToUse("31_spiral"))))
            {
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", portal_31_stonetree.name);
                return portal_31_stonetree.globalPos;
            }

        }
        return hint;
    }
}
