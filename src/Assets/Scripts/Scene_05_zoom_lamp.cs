/*
 * Runs a three-stage lamp puzzle in which each stage hides its zone and reveals the next: apply
 * 06_plate_with_tallow, then apply 06_handle, then click the plate zone to receive
 * 05_plate_with_liquid_tallow. Awake hides the later zones and animations. First-time stages block
 * input during their animation, and revisits show the end state directly.
 */
using UnityEngine;
using System;

public class Scene_05_zoom_lamp
  :
  ZoomSceneTall
{
  [SerializeField] private ActiveZone m_zoneApplyPlate;
  [SerializeField] private ActiveZone m_zoneFindPlate;
  [SerializeField] private ActiveZone m_zoneApplyHandle;

  [SerializeField] private CompositionSequence m_animPlate;
  [SerializeField] private CompositionSequence m_animApplyHandle;
  [SerializeField] private CompositionSequence m_animFindFat;

  [SerializeField] private Sprite m_layerLiquidTallow;

  public override void Awake() {
    base.Awake();
    m_animPlate.Stop();
    m_animFindFat.StopAndHide();
    m_animApplyHandle.StopAndHide();
    m_zoneFindPlate.Hide();
    m_zoneApplyHandle.Hide();
  }

  public override void Start() {
    base.Start();
    
    AddApplyToolTask("06_plate_with_tallow", m_zoneApplyPlate, task => {
      m_zoneApplyPlate.Hide();
      m_zoneApplyHandle.Show();
      // The sound plays in both branches, including a revisit.
      PlaySound("05/05_zoom_lamp_apply_with_tallow");
      if (task.complete == false) {
        m_inputBlocker.Show();
        m_animPlate.onFinish += (CompositionSequence anim) => { m_inputBlocker.Hide(); };
        m_animPlate.Play();
      } else {
        m_layerLiquidTallow.Show();
        m_animPlate.Rewind(true); // возможно, не обязательна, тк нигде не played.
      }
    }
    , "05_zoom_lamb_click_on_lamp"
    , false
    );
    
    AddApplyToolTask("06_handle", m_zoneApplyHandle, task => {
      m_zoneApplyHandle.Hide();
      PlaySound("05/05_zoom_lamp_applay_lever");
      m_zoneFindPlate.Show();
      if (task.complete == false) {
        // The plate animation object is destroyed once the handle stage starts, because the handle
        // animation takes its place.
        Destroy(m_animPlate.gameObject);
        m_inputBlocker.Show();
        m_animApplyHandle.ShowAndPlay();
        // Assigned with = rather than +=, so this replaces any earlier onFinish handler on the
        // handle animation.
        m_animApplyHandle.onFinish = (CompositionSequence finish) => { m_inputBlocker.Hide(); };
      } else {
        Destroy(m_animPlate.gameObject);
        m_animApplyHandle.Show();
        m_animApplyHandle.Rewind(true); // возможно, не обязательна, тк нигде не played.
      }
    }
    , "05_zoom_lamp_on_apply_handle"
    , false
    );
    
    AddTriggerTask(m_zoneFindPlate, task => {
      m_zoneFindPlate.Hide();
      // isNeededVisit stays true from the click until AddTool runs.
      isNeededVisit = true;
      Destroy(m_animApplyHandle.gameObject);
      if (task.complete == false) {
        m_animFindFat.ShowAndPlay();
        PlayAnimWithSound(m_animFindFat, "05/05_zoom_lamp_get_with_tallow").onFinish += (CompositionSequence finish) => {
          AddTool();
        };
      } else {
        m_animFindFat.Rewind(true); // возможно, не обязательна, тк нигде не played.
        // On a revisit, the tool is added only if it is not already held, so it cannot be given
        // twice.
        if (!Tools.Have("05_plate_with_liquid_tallow")) {
          AddTool();
        }
      }
    }, Cursor.Type.HandAnimated
    );
  }

  /// <summary>
  /// Adds the liquid-tallow plate, and closing the found screen disables the zoom.
  /// </summary>
  private void AddTool() {
    ToolFoundScreen.Show(Tools.Add("05_plate_with_liquid_tallow"),
                         (ToolFoundScreen screen) => {
      DisableAt(DisablingTime);
    } );
    isNeededVisit = false; //!< Опуcкаем Тула lamp_with_liquid_tallow
  }
}
