/*
 * Runs the roof puzzle as a chain. Applying 105_sheets reveals the node trigger, the node trigger
 * reveals the pin zone, and applying 105_barrette locks the pin and drops the cannonball. Each
 * callback either plays its animation behind m_inputBlocker when the task is fresh or rewinds it
 * when the task is already complete. The callbacks set the GS_ flags that the keep tower room
 * reads to pick its rope and portal layers. The zoom disables itself after the fall.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////

public class Scene_106_zoom_roof : ZoomSceneTall
{
  public const string GS_SHEETS_APPLIED = "106_zoom_roof_sheets_applied";
  public const string GS_NODE_CREATED = "106_zoom_roof_node_created";
  public const string GS_PIN_LOCKED = "106_zoom_roof_pin_locked";
  public const string GS_ANIM_INPUT_ALREADY_PLAYED = "106_zoom_roof_anim_input_already_played";

  [SerializeField] private ActiveZone m_zoneApplyPin;
  [SerializeField] private ActiveZone m_zoneTriggerNode;
  [SerializeField] private ActiveZone m_zoneTriggerPin;
  [SerializeField] private ActiveZone m_zoneApplySheets;
  [SerializeField] private CompositionSequence m_animFalling;
  [SerializeField] private CompositionSequence m_animHairpin;
   [SerializeField] private CompositionSequence m_animInput;
  [SerializeField] private CompositionSequence m_animTying;

  public override void Awake()
  {
    base.Awake();
    // The pin and node zones start hidden; only the preceding step's callback shows them.
    m_zoneApplyPin.Hide();
    m_zoneTriggerNode.Hide();
    m_zoneTriggerPin.Hide();
    m_animFalling.StopAndHide();
    m_animHairpin.Stop();
    m_animInput.Stop();
    m_animTying.StopAndHide();
  }

  public override void Start()
  {
    base.Start();

    // Sheets used anywhere, for instance on the keep tower room's rope zone, unlock the node
    // trigger here as well.
    if (Tools.AlreadyBeenUsed("105_sheets"))
    {
      m_zoneTriggerNode.Show();
      // When SetIfNot returns true, the input animation plays once with input blocked; on later
      // visits the flag exists and the sequence is only rewound.
      if (GameState.SetIfNot(GS_ANIM_INPUT_ALREADY_PLAYED, true))
      {
        m_inputBlocker.Show();
        PlayAnimWithSound(m_animInput, "106/zoom_37_cannonball_input", false).onFinish += delegate (CompositionSequence anim) {
          m_inputBlocker.Hide();
        };
      }
      else if (GameState.Has(GS_ANIM_INPUT_ALREADY_PLAYED))
      {
        m_animInput.Rewind(false);
        m_animInput.Rewind(true);
      }
    }

    // This plays the same input animation as above, but gated by task.complete: a fresh
    // application plays it with input blocked, and a completed one rewinds it.
    var applyTask = AddApplyToolTask("105_sheets", m_zoneApplySheets, delegate(Task task) { 
      m_zoneTriggerNode.Show();
      m_zoneApplySheets.Hide();
      if (!task.complete)
      {
        m_inputBlocker.Show();
        PlayAnimWithSound(m_animInput, "106/zoom_37_cannonball_input", false).onFinish += delegate (CompositionSequence anim) {
          m_inputBlocker.Hide();
        };
      } else {
        m_animInput.Rewind(false);
        m_animInput.Rewind(true);
      }
    }, false);

    applyTask.onNoTool += delegate(ApplyToolTask task) {
      ShowTip("106_zoom_roof_on_cannon_ball_click_while_rope_not_attached");
    };
    // This handler is assigned with = rather than +=, so it replaces any earlier wrong-tool
    // handler. The tip differs when the held tool is 105_barrette.
    applyTask.onWrongTool = delegate(ApplyToolTask task) {
      if (GenericPanel<InventoryPanel>.instance.activeTool == null || 
          GenericPanel<InventoryPanel>.instance.activeTool.name != "105_barrette")
          ShowTip("106_zoom_roof_on_cannon_ball_click_while_rope_not_attached");
      else
        ShowTip("106_on_pin_applying_while_rope_not_fixed");
    };

    AddTriggerTask(m_zoneTriggerNode, delegate (Task task) {
        m_zoneTriggerNode.Hide();
        m_zoneApplyPin.Show();
        m_animInput.Hide();
        // A fresh trigger records GS_NODE_CREATED and plays the tying animation; a completed one
        // shows and rewinds it.
        if (!task.complete)
        {
          GameState.Set(GS_NODE_CREATED);
          m_inputBlocker.Show();
          PlayAnimWithSound(m_animTying, "106/zoom_37_cannonball_tying", false).onFinish += delegate (CompositionSequence anim) {
            m_inputBlocker.Hide();
          };
        }
        else
        {
          m_animTying.Show();
          m_animTying.Rewind(false);
          m_animTying.Rewind(true);
        }
      }, Cursor.Type.HandAnimated
    );


    AddApplyToolTask("105_barrette", m_zoneApplyPin, delegate (Task task) {
      m_zoneApplyPin.Hide();
      if (!task.complete)
      {
        // The flag is set before the animations start, so it does not depend on them finishing.
        GameState.Set(GS_PIN_LOCKED);
        m_inputBlocker.Show();
        // The hairpin and falling animations play in sequence with the same sound key. Input stays
        // blocked until the fall ends; then the tip shows and the zoom disables.
        PlayAnimWithSound(m_animHairpin, "106/zoom_37_cannonball_hairopin_and_falling", false).onFinish += delegate (CompositionSequence anim) {
          m_animTying.Hide();
          PlayAnimWithSound(m_animFalling, "106/zoom_37_cannonball_hairopin_and_falling", false).onFinish += delegate (CompositionSequence falling) {
            ShowTip("106_on_cannon_fall");
            m_inputBlocker.Hide();
            Disable();
          };
        };
      } else {
        // The completed path hides the tying layer and rewinds both the hairpin and falling
        // animations before scheduling the disable.
        m_animTying.Hide();
        m_animHairpin.Show();
        m_animHairpin.Rewind(false);
        m_animHairpin.Rewind(true);
        m_animFalling.Show();
        m_animFalling.Rewind(false);
        m_animFalling.Rewind(true);
        DisableAt(DisablingTime);
      }
    }, "106_zoon_roof_on_applying_pin_zone",  false);
    
  }
}
