/*
 * Wide zoom on the manhole. Its trigger opens the door, and on finish it plays the falling-fixture
 * animation. It sets the fall flag that the observatory and its tip read. It then exposes the
 * stopper find task and the town zone. Finding the stopper disables the zoom.
 */
#pragma warning disable 109

using System;
using UnityEngine;

public class Scene_24_zoom_manhole : ZoomSceneWide {
    public const string GS_24_ZOOM_MANHOLE_FIXTURE_FELL = "24_zoom_manhole_fixture_fell";

    [SerializeField] private ActiveZone m_zoneFindStoper = null;
    [SerializeField] private ActiveZone m_zoneOpenDoor = null;
    [SerializeField] private ActiveZone m_zoneManhole = null;
    [SerializeField] private ActiveZone m_zoneTown = null;

    [SerializeField] private CompositionSequence m_animBird1 = null;
    [SerializeField] private CompositionSequence m_animBird2 = null;
    [SerializeField] private CompositionSequence m_animFixture = null;
    [SerializeField] private CompositionSequence m_animOpenDoor = null;
    
    public override void Awake() {
        base.Awake();

        m_zoneFindStoper.Hide();
        m_zoneTown.Hide();
        m_animOpenDoor.Stop();
        // Parks the door animation at 0.5, and the trigger later plays it from that same point
        // with PlayFrom(0.5f).
        m_animOpenDoor.Rewind(0.5f);
        m_animFixture.Stop();
    }

    public override void Start() {
        base.Start();

        PlayRandomAnimationAll(2f, 6f, m_animBird1, m_animBird2);

        m_zoneManhole.onMouseClick += action => {
            ShowTip("24_zoom_manhole_on_hatch_click");
        };
        
        m_animFixture.onFinish += action => {
            ShowTip("24_zoom_manhole_after_animation_falling");
        };
        
        m_zoneTown.onMouseClick += action => {
            ShowRandomTip("24_zoom_manhole_on_town_click_1", "24_zoom_manhole_on_town_click_2");
        };

        // On first activation, input stays blocked from the door opening until the door animation
        // ends and the fixture animation starts. On reload, both animations jump to their end
        // poses.
        AddTriggerTask(m_zoneOpenDoor, task => {
            
            m_zoneOpenDoor.Hide();
            m_zoneManhole.Hide();
            m_zoneTown.Show();
            m_zoneFindStoper.Show();
            
            if (!task.complete) {
                GameState.Set(GS_24_ZOOM_MANHOLE_FIXTURE_FELL, true);
                m_inputBlocker.Show();
                        
                // The handler is attached before PlayFrom, so it is in place when the door
                // animation finishes.
                m_animOpenDoor.onFinish += anim => {
                    PlayAnimWithSound(m_animFixture, "24/24_zoom_manhole_fixture");
                    m_inputBlocker.Hide();                        
                };
    
                m_animOpenDoor.PlayFrom(0.5f);
                PlaySound("24/24_zoom_manhole_open_door");
            }
            else {
                m_animFixture.Rewind(true);
                m_animOpenDoor.Rewind(true);
            }
            
        }, Cursor.Type.HandAnimated);
        
        AddFindToolTask("24_stoper", m_animFixture.gameObject, m_zoneFindStoper);
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);
        
        DisableAt(ZoomScene.DisablingTime);
    }
}
