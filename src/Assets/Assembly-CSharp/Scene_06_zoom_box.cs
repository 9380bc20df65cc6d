/*
 * Handles the box close-up. Acid on the wire reveals the open-box zone, opening the box exposes
 * the lamb and pan-handle pickups, and taking the lamb reveals a note. Opening sets
 * "06_box_opened", which the cellar consumes when this zoom closes. The zoom disables itself once
 * the note has been found and the handle is held, through whichever of the two happens last.
 */
using System;

using UnityEngine;

public class Scene_06_zoom_box : ZoomSceneWide {
    private const string GS_06_ZOOM_BOX_BOX_OPENED = "06_box_opened";
    public const string GS_NOTE_FOUND = "06_zoom_box_note_found";

    [SerializeField]
    private ActiveZone m_zoneApplyAcid;
    [SerializeField]
    private ActiveZone m_zoneOpenBox;
    [SerializeField]
    private ActiveZone m_zoneFindLamb;
    [SerializeField]
    private ActiveZone m_zoneFindHandlePan;
    [SerializeField]
    private ActiveZone m_zoneFindNote;

    [SerializeField]
    private Sprite m_layerLamb;
    [SerializeField]
    private Sprite m_layerHandlePan;
    [SerializeField]
    private Sprite m_layerPaper;
    
    [SerializeField]
    private CompositionSequence m_animAcid;
    [SerializeField]
    private CompositionSequence m_animOpenCover;

    private TriggerTask findNote;

    public override void Awake() {
        base.Awake();
        m_zoneFindNote.Hide();
        m_zoneFindLamb.Hide();
        m_zoneOpenBox.Hide();
        m_zoneFindHandlePan.Hide();
        
        m_animOpenCover.Stop();
        m_animAcid.Stop();
        
        m_note.Hide();
        m_note.globalPos -= PositionShift;
    }

    public override void Start() {
        base.Start();
        AddApplyToolTask("06_pipette_with_acid", m_zoneApplyAcid, (Task task) => {
            m_zoneApplyAcid.Hide();
            m_zoneOpenBox.Show();
            // This is set in both branches, so the scene is marked as needing a visit whenever the
            // wire has been dissolved.
            isNeededVisit = true;         
            if (!task.complete) {
                m_inputBlocker.Show();
				m_animAcid.destroysOnEnd = true;
				PlayAnimWithSound(m_animAcid, "06/06_zoom_03").onFinish += delegate(CompositionSequence anim) {
                    m_inputBlocker.Hide();
                };
            } else {
                m_animAcid.Destroy();
            }
        }, "06_zoom_box_on_wire_click");
        // This is a plain trigger rather than a task, so it has no completed state. Pickup
        // visibility is decided at click time: any pickup whose tool is already held stays hidden.
        AddTrigger(m_zoneOpenBox, delegate(MouseResponder resp) {
            m_zoneOpenBox.Hide();
			m_zoneFindLamb.visible = !Tools.Have("06_lamb");
            m_zoneFindHandlePan.visible = !Tools.Have("06_handle");
            GameState.Set(GS_06_ZOOM_BOX_BOX_OPENED, true);
            m_inputBlocker.Show();
			PlayAnimWithSound(m_animOpenCover, "06/06_zoom_03_1").onFinish += delegate(CompositionSequence anim) {
                m_inputBlocker.Hide();
            };
        }, Cursor.Type.HandAnimated, false);
        // Finding the lamb is what reveals the note zone.
        AddFindToolTask("06_lamb", m_layerLamb.gameObject, m_zoneFindLamb, delegate(Task task) {
            m_zoneFindNote.Show();
        });
        AddFindToolTask("06_handle", m_layerHandlePan.gameObject, m_zoneFindHandlePan);
        // Kept in a field so OnToolFoundFinish can check whether the note was found. If the handle
        // is already held when the note is found, the zoom is disabled but left open. It then
        // closes after the note finishes flying, provided the note still has a screen.
        findNote = AddTriggerTask(m_zoneFindNote, delegate(Task task) {
            m_zoneFindNote.Hide();
            m_layerPaper.Hide();
			if (!task.complete) {
                GameState.Set(GS_NOTE_FOUND);
				Screen.AddPageToJournal("chapter_01/06_zoom_box_note");
                m_note.Show();
				m_noteWasVisible = true;
                if (Tools.Have("06_handle")) {
                    DisableWithoutClosing();
                    m_note.OnFinishFly += () => {
                        if (m_note.Screen != null) {
                            Close(m_closeButton);
                        }  
                    };
                }
			}
        }, Cursor.Type.HandAnimated);
    }

    /// <summary>
    /// Covers the other order, where the handle is taken after the note.
    /// </summary>
    protected override void OnToolFoundFinish(Tool tool) {
        base.OnToolFoundFinish(tool);
        if (tool.name == "06_handle" && findNote.complete) {
            DisableAt(ZoomScene.DisablingTime);
        }
    }

    /// <summary>
    /// Falls back to the open-box zone when it is visible and clickable.
    /// </summary>
    public override Vector2? GlobalHintCandidate() {
        Vector2? candidate = base.GlobalHintCandidate();
        if (!candidate.HasValue && m_zoneOpenBox.visible && !m_zoneOpenBox.ignoreMouse) {
            candidate = m_zoneOpenBox.globalPos;
        }
        return candidate;
    }
}
