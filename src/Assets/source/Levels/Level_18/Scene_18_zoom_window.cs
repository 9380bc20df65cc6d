/*
 * Runs the window close-up: it plays ambient debris animations and offers the "18_anger_mask"
 * pick-up. The game-state flag "18_bastard_room_threw_log" decides the rest: when it is set, the
 * log animation plays, the roof and its tip zone hide, and the portal to "19_town_gate" appears.
 */
using UnityEngine;

public class Scene_18_zoom_window : ZoomSceneTall
{
    #region Fields
    [SerializeField] private ActiveZone m_portalTownGate;
    [SerializeField] private ActiveZone m_zoneTakeMask;
    [SerializeField] private ActiveZone m_zoneTipRoof;
    [SerializeField] private CompositionSequence m_animationDebris1;
    [SerializeField] private CompositionSequence m_animationDebris2;
    [SerializeField] private CompositionSequence m_animationDebris3;
    [SerializeField] private CompositionSequence m_animationDebris4;
    [SerializeField] private CompositionSequence m_animationLog;
    [SerializeField] private Sprite m_layerMask;
    [SerializeField] private Sprite m_layerRoof;
    #endregion

    #region method
    public override void Awake()
    {
        base.Awake();
        // Plays the four debris animations at random, using 3f for both timing arguments.
        PlayRandomAnimationAll(3f, 3f, new [] { m_animationDebris1, m_animationDebris2, m_animationDebris3, m_animationDebris4 });
        m_animationLog.StopAndHide();
        // The portal starts hidden; Start shows it only when the log flag is set.
        m_portalTownGate.Hide();
        CreateLevelLink(m_portalTownGate, "19_town_gate", Cursor.Type.MoveUp);
    }
    public override void Start()
    {
        base.Start();
		PlaySound("18/18_zoom_window", true);

        ShowTipOnClick(m_zoneTipRoof, new [] { "18_zoom_window_on_roof_click" });
        // The log animation, stopped and hidden in Awake, plays only once the log has been thrown.
        if (GameState.Has("18_bastard_room_threw_log"))
        {
            m_animationLog.ShowAndPlay();
        }
        // These three lines read the same flag, so the roof and its tip zone are never visible
        // together with the portal.
        m_layerRoof.visible = !GameState.Has("18_bastard_room_threw_log");
        m_portalTownGate.visible = GameState.Has("18_bastard_room_threw_log");
        m_zoneTipRoof.visible = !GameState.Has("18_bastard_room_threw_log");

        AddFindToolTask("18_anger_mask", m_layerMask.gameObject, m_zoneTakeMask, null);
    }
    #endregion
}
