/*
 * Telescope eyepiece view. Each DoUpdate moves the eyepiece sprite toward the mouse at a capped
 * speed, or toward the trigger button while it is hovered. The button is shown only near the
 * eyepiece and after the planets minigame. Clicking it sets the button flag and returns to the
 * previous location, where the observatory then opens the telescope zoom once. The inventory panel
 * is hidden while this scene is active.
 */
using System;
using UnityEngine;

public class Scene_24_zoom_stars : QuestScene {
    public const string NAME = "24_zoom_stars";
    public const string GS_BUTTON_CLICKED  = "24_zoom_stars_button_clicked";

    /// <summary>
    /// Distances are in the same units as globalPos. SPEED is scaled by timeDelta, so at 0.02 s a
    /// frame the step is 70 × 0.02 = 1.4.
    /// </summary>
    const float SPEED = 70;
    const float RADUIS             = 100;
    const float MAGNET_DISTANCE = 30;
    const float MOUSE_MAGNET_DISTANCE = 5;

    [SerializeField] private ActiveZone m_portalBack = null;
    [SerializeField] private ActiveZone m_zoneTrigger = null;
    [SerializeField] private StarsSet m_targetStarsSet = null;
    [SerializeField] private Sprite m_layerEyepiece = null;
    [SerializeField] private Sprite m_bastardStars = null;

    private bool   m_isCatched;
    /// <summary>
    /// Starts far above MAGNET_DISTANCE and RADUIS, so there is no snap and no button before the
    /// first real measurement.
    /// </summary>
    private float m_distance = 2000;
    private Vector2 m_mousePrevPosition = Vector2.zero;

    public override void Awake() {
        // The needed-visit value is read before base.Awake and written back after it, so the value
        // from IsSceneNeededVisit is the one kept.
        bool isNeededVisit = IsSceneNeededVisit(name);
        
        base.Awake();
        
        this.isNeededVisit = isNeededVisit;
        
        CreateLevelLink(m_portalBack, "24_observatory", true, Cursor.Type.MoveDown);
    }

    public override void Start() {
        base.Start();

        GenericPanel<InventoryPanel>.Hide();

         if (GameState.Has("24_mg_planets_complete")) {
            
            ShowTip("24_on_telescope_click_mg_planets_not_completed");
            m_targetStarsSet.gameObject.SetActive(true);
         }
         else {
            m_targetStarsSet.gameObject.SetActive(false);
            m_bastardStars.Hide();
            ShowTip("24_zoom_stars_on_visit_without_map");
         }

        AddTriggerTask(m_zoneTrigger, task => {
            
            m_zoneTrigger.Hide();
            if (!task.complete) {
                isNeededVisit = false;
                GameState.Set(GS_BUTTON_CLICKED);
                GoToLevel(m_returnLocationID);
            }
                
        }, Cursor.Type.HandAnimated);
        
        // NOTE Намеренно магнитится только кнопка триггер.
        m_zoneTrigger.onMouseEnter += resp => m_isCatched = true;
        m_zoneTrigger.onMouseLeave += resp => m_isCatched = false;
    }

    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);
        UpdateEyepiecePosition(timeDelta);
    }

    public override void OnLeave() {
        base.OnLeave();
        
        GenericPanel<InventoryPanel>.Show();
    }

    void UpdateEyepiecePosition(float timeDelta) {
        if (m_isCatched) {
            // While hovered, it snaps onto the button once the distance from the previous frame is
            // under 30 and the button is visible. Otherwise it moves toward the button by one
            // speed step.
            if (m_distance < MAGNET_DISTANCE && m_zoneTrigger.visible) {
                m_layerEyepiece.globalPos = m_zoneTrigger.globalPos;
            }
            else {
                m_layerEyepiece.globalPos = MathHelper.GetContainedPoint(m_layerEyepiece.globalPos, m_zoneTrigger.globalPos, SPEED * timeDelta);
            }
        }
        else if (Vector2.Distance(m_layerEyepiece.globalPos, App.mousePosition2D) > MOUSE_MAGNET_DISTANCE
            || Vector2.Distance(m_mousePrevPosition, App.mousePosition2D) > MOUSE_MAGNET_DISTANCE) {
            m_layerEyepiece.globalPos = MathHelper.GetContainedPoint(m_layerEyepiece.globalPos, App.mousePosition2D, SPEED * timeDelta);
        }

        // The distance is measured after the move, so the snap check above uses last frame's
        // value. For example, a distance of 120 hides the button because it exceeds RADUIS 100.
        m_distance = Vector2.Distance(m_layerEyepiece.globalPos, m_zoneTrigger.globalPos);
        m_zoneTrigger.visible = m_distance < RADUIS && GameState.Has("24_mg_planets_complete");
        
        m_mousePrevPosition = App.mousePosition2D;
    }

    protected override void FirstVisit(Scene scene)
    {
        base.FirstVisit(scene);
    }

    public override Vector2? GlobalHintCandidate()
    {         
        var result = base.GlobalHintCandidate();

        if (result == null) 
        {
            // If the minigame is done, the hint goes to the button. Otherwise it goes to the exit,
            // and the transition-hint flags are recorded.
            if (GameState.Has("24_mg_planets_complete")) {
                result = m_zoneTrigger.globalPos;
            }
            else {
                result = m_portalBack.globalPos;
                GameState.Set("is_transition_hinted");
                GameState.Set("is_portal_hinted", m_portalBack.name);
            }
        }

        return result;
    }


}
