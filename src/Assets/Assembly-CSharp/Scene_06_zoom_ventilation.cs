/*
 * Handles the ventilation close-up. The lamb on the bolts reveals the cover zone, and opening the
 * cover reveals the labyrinth minigame link. The cover flag uses the same string the cellar reads
 * to swap its ventilation layers. Once the corridor has been visited, the corridor portal replaces
 * the minigame link.
 */
using System;

using UnityEngine;

public class Scene_06_zoom_ventilation : ZoomSceneWide {
    public const string GS_06_ZOOM_VENTILATION_COVER_OPENED = "06_zoom_ventilation_cover_opened";

    [SerializeField]
    private ActiveZone m_zoneMgLabirint;
    [SerializeField]
    private ActiveZone m_zoneApplyLambs;
    [SerializeField]
    private ActiveZone m_zoneOpenCover;
	[SerializeField]
	private ActiveZone portal_07_corridor;

    [SerializeField]
    private CompositionSequence m_animationApplyLambs;
    [SerializeField]
    private CompositionSequence m_animationOpenCover;

    public override void Awake() {
        base.Awake();
        m_zoneMgLabirint.Hide();
		portal_07_corridor.Hide();
        m_zoneOpenCover.Hide();

        m_animationApplyLambs.Stop();
        m_animationOpenCover.Stop();

		CreateLevelLink(portal_07_corridor, "07_corridor", Cursor.Type.MoveUp);
		CreateMGLink(m_zoneMgLabirint, "06_mg_labirint", Cursor.Type.Zoom);
    }

    public override void Start() {
        base.Start();
        // Both branches end with the animation destroyed: on first use through destroysOnEnd after
        // it plays, otherwise directly after rewinding.
        AddApplyToolTask("06_lamb", m_zoneApplyLambs, delegate(Task task) {
            m_zoneApplyLambs.Hide();
            m_zoneOpenCover.Show();
            if (!task.complete) {
                m_inputBlocker.Show();
                m_animationApplyLambs.destroysOnEnd = true;
                m_animationApplyLambs.onFinish = delegate(CompositionSequence finish) {
                    m_inputBlocker.Hide();
                };
                PlayAnimWithSound(m_animationApplyLambs, "06/06_zoom_05");
            } else {
                m_animationApplyLambs.Rewind();
                m_animationApplyLambs.Rewind(true);
                m_animationApplyLambs.Destroy();
            }
        }, "06_zoom_ventilation_on_bolts_click");
        AddTriggerTask(m_zoneOpenCover, delegate(Task task) {
			// The map page is added on every run of this callback, restored runs included.
			Screen.AddPageToJournal("map/map_05_06");
            m_zoneOpenCover.Hide();
            m_zoneMgLabirint.Show();
            if (!task.complete) {
                m_inputBlocker.Show();
                GameState.Set(GS_06_ZOOM_VENTILATION_COVER_OPENED, true);
                PlayAnimWithSound(m_animationOpenCover, "06/06_zoom_05_1");
                m_animationOpenCover.onFinish = delegate(CompositionSequence finish) {
                    m_inputBlocker.Hide();
                };
            } else {
                m_animationOpenCover.Rewind();
                m_animationOpenCover.Rewind(true);
            }
        }, Cursor.Type.HandAnimated);
		// This check runs after the task setup in Start, so a minigame zone already shown by a
		// restored cover task is hidden again here.
		if (GameState.Has("07_corridor_visited")) {
			portal_07_corridor.Show();
            m_zoneMgLabirint.Hide();
		}
    }

}
