/*
 * Handles a zoom over the ladder with three tasks. Clicking the note adds a journal page and sets
 * the dressing example. Applying 07_symbol reveals the bull zone, and taking the bull head reveals
 * the crystal zone. The zoom disables itself after a tool is found, but only once both the bull
 * head and note flags are set.
 */
using UnityEngine;
using System;

public class Scene_05_zoom_ledder
  :
  ZoomSceneWide
{
  public const string GS_TOOL_05_BULL_HEAD       = "05_zoom_ledder_get_tool_05_bull_head";
  public const string GS_NOTE_FOUND              = "05_zoom_ledder_note_found";

  [SerializeField] private ActiveZone m_zoneApplySignRat;
  [SerializeField] private ActiveZone m_zoneTakeCrystal;
  [SerializeField] private ActiveZone m_zoneTakeBull;
  [SerializeField] private ActiveZone m_zoneTriggerNote;

  [SerializeField] private CompositionSequence m_animationApplySignRat;

  [SerializeField] private Sprite m_layerCrystal;
  [SerializeField] private Sprite m_layerBull;
  [SerializeField] private Sprite m_layerNote;

  public override void Awake() {
    base.Awake();
    m_animationApplySignRat.Stop();
    m_zoneTakeBull.Hide();
    m_zoneTakeCrystal.Hide();
    m_note.Hide();
    // The note is hidden and moved by PositionShift once, here in Awake; the crystal layer starts
    // inactive.
    m_note.globalPos -= PositionShift;
    m_layerCrystal.gameObject.SetActive(false);
  }

  public override void Start() {
    base.Start();

    AddTriggerTask(m_zoneTriggerNote, task => {
      m_zoneTriggerNote.Hide();
      m_layerNote.Hide();
      // Only the first click records anything; a revisit just hides the zone and note layer.
      if (task.complete == false) {
        Screen.AddPageToJournal("chapter_01/05_fisher_note");
        DressingRoom.CurrentExample = "fishman";
        m_note.Show();
        m_noteWasVisible = true;
        GameState.Set(GS_NOTE_FOUND, true);
        // The current character is switched to fishman only when 05_under_house_ho_complete is
        // already set.
        if (GameState.Has("05_under_house_ho_complete")) {
          GameState.Set("dressing_room_current_character", "fishman"); //URL in chapter2: 06_ice_hole
        }
      }
    }, Cursor.Type.HandAnimated
    );

    AddApplyToolTask("07_symbol", m_zoneApplySignRat, task => {
      m_zoneApplySignRat.Hide();
      if (task.complete == false) {
        // Assigned with =, so the bull zone appears only when this animation finishes.
        m_animationApplySignRat.onFinish = (CompositionSequence finish) => {
          m_zoneTakeBull.Show();
        };
        PlayAnimWithSound(m_animationApplySignRat, "05/05_zoom_03");
      } else {
        m_zoneTakeBull.Show();
        m_animationApplySignRat.Rewind(true); // возможно, не обязательна, тк нигде не played.
      }
    }
    , "05_zoom_ledder_click_on_symbol"
    , false
    );

    // Revealing the crystal zone happens on revisits too, but the bull flag is set only the first
    // time.
    AddFindToolTask("05_bull_head#2", m_layerBull.gameObject, m_zoneTakeBull, task => {
      m_zoneTakeCrystal.Show();
      if (task.complete == false) {
        GameState.Set(GS_TOOL_05_BULL_HEAD, true);
      }
    }
    );
  }

  protected override void OnToolFoundFinish(Tool tool) {
    base.OnToolFoundFinish (tool);
    // Both flags are needed. For example, taking the bull head before reading the note leaves the
    // zoom enabled.
    if (
      GameState.Has(GS_TOOL_05_BULL_HEAD) &&
      GameState.Has(GS_NOTE_FOUND)
    )
    {
      DisableAt(DisablingTime);
    }
  }
}
