/*
 * Runs the lamp close-up as a chain of steps: open the lid, light the wick with the fuze tool,
 * turn the lamp on, close it, then take the lamp. The denture and gem are found alongside. Each
 * trigger hides its own zone and shows the next one, and m_inputBlocker covers the transition
 * animations so a click cannot start another step midway. The backstreet reads the enabled, opened
 * and closed flags to draw the lamp. A composite of the three find tasks closes the zoom once all
 * are found.
 */
using UnityEngine;

public class Scene_102_zoom_lamp : ZoomSceneWide
{
	public const string GS_LAMP_ENABLED = "102_zoom_lamp_lamp_enabled";
	public const string GS_LAMP_OPENED = "102_zoom_lamp_lamp_opened";
	public const string GS_LAMP_CLOSED = "102_zoom_lamp_lamp_closed";

	[SerializeField] private ActiveZone m_zoneApplyWick;
	[SerializeField] private ActiveZone m_zoneFindDenture;
	[SerializeField] private ActiveZone m_zoneFindGem;
	[SerializeField] private ActiveZone m_zoneFindLamp;
	[SerializeField] private ActiveZone m_zoneTriggerCloseDarkLamp;
	[SerializeField] private ActiveZone m_zoneTriggerCloseLightLamp;
	[SerializeField] private ActiveZone m_zoneTriggerEnableLamp;
	[SerializeField] private ActiveZone m_zoneTriggerOpenLamp;

	[SerializeField] private CompositionSequence m_animLampClose;
	[SerializeField] private CompositionSequence m_animLampFireClose;
	[SerializeField] private CompositionSequence m_animLampFireCloseIdle;
	[SerializeField] private CompositionSequence m_animLampFlint;
	[SerializeField] private CompositionSequence m_animLampOpen;
	[SerializeField] private CompositionSequence m_animLampOpenIdle;
	[SerializeField] private CompositionSequence m_animLampSetFire;

	[SerializeField] private Sprite m_layerDenture;
	[SerializeField] private Sprite m_layerStone;

	[SerializeField] private CompositionElement[] m_teethLight;

	private Task m_compositeTask;

	private TriggerTask m_openTask;

    public override void Awake()
    {
	    base.Awake();

		// Only the open-lamp and find zones start active. m_animLampOpen is stopped but left
		// visible as the picture of the closed lamp.
		m_zoneFindLamp.Hide ();
		m_zoneApplyWick.Hide ();
		m_zoneTriggerEnableLamp.Hide ();
		m_zoneTriggerCloseDarkLamp.Hide ();
		m_zoneTriggerCloseLightLamp.Hide ();

		m_animLampClose.StopAndHide ();
		m_animLampClose.Rewind (false);
		m_animLampFireClose.StopAndHide ();
		m_animLampFireCloseIdle.StopAndHide ();
		m_animLampFlint.StopAndHide ();
		m_animLampOpen.Stop ();
		m_animLampOpenIdle.StopAndHide ();
		m_animLampSetFire.StopAndHide ();
    }

	public override void Start ()
	{
		base.Start ();

		// If the lamp has not been taken, finding the denture turns off its lit copies.
		Task dent = AddFindToolTask("102_denture", m_layerDenture.gameObject, m_zoneFindDenture, delegate(Task task) {
			if(!Tools.Have("102_lamp")) {
				foreach(CompositionElement teeth in m_teethLight) {
					teeth.gameObject.SetActive(false);
				}
			}
		});

		AddOpenLampTask ();

		AddTrigger (m_zoneTriggerCloseDarkLamp, delegate(MouseResponder resp) {
			m_zoneApplyWick.Hide();
			m_zoneTriggerCloseDarkLamp.Hide();
			m_zoneTriggerOpenLamp.Show();
			// This undoes the open step. Clearing the task's saved state and GS_LAMP_OPENED, then
			// registering the trigger again, makes the next open click run as new, so the opening
			// animation plays again.
			GameState.Remove(m_openTask.name);
			GameState.Remove(GS_LAMP_OPENED);
			activeTasks.Remove(m_zoneTriggerOpenLamp.name);
			m_zoneTriggerOpenLamp.onMouseClick = null;
			AddOpenLampTask();
			m_inputBlocker.Show();
			PlayAnimWithSound(m_animLampClose, "102/33_zoom_lamp_closing", true).onFinish += delegate(CompositionSequence anim) {
				// Clearing onFinish keeps this handler from stacking up when the close animation
				// plays again later.
				anim.onFinish = null;
				anim.Hide();
				anim.Rewind(false);
				m_animLampOpen.Show();
				m_inputBlocker.Hide();
			};		
		}, Cursor.Type.HandAnimated, false);

		AddApplyToolTask ("106_fuze", m_zoneApplyWick, delegate(Task task) {
			m_zoneApplyWick.Hide();
			m_zoneTriggerEnableLamp.Show();
			m_zoneTriggerCloseDarkLamp.Hide();
			m_animLampClose.Hide();
			m_animLampSetFire.Show();
			m_animLampSetFire.Rewind(false);
			ShowTip("102_zoom_lamp_on_fuse_applyed");
		}, "102_zoom_lamp_on_fuse_zone", false).onNoTool += delegate {
			m_animLampClose.Hide();
			m_inputBlocker.Show();
			PlayAnimWithSound(m_animLampFlint, "102/33_zoom_lamp_flint", true).onFinish += delegate(CompositionSequence anim) {
				ShowTip("102_zoom_on_try_to_enable_lamp");
				anim.Rewind(false);
				anim.Hide();
				m_animLampClose.Show();
				m_inputBlocker.Hide();
			};
		};

		AddTriggerTask (m_zoneTriggerEnableLamp, delegate(Task task) {
			m_zoneTriggerEnableLamp.Hide();
			m_zoneTriggerCloseLightLamp.Show();
			// The first time, this sets the enabled flag and plays the lighting animation, then
			// the open-fire loop. Once the task is complete, it goes straight to the loop.
			if(!task.complete) {
				GameState.Set(GS_LAMP_ENABLED);
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animLampSetFire, "102/33_zoom_lamp_set_fire", true).onFinish += delegate(CompositionSequence anim) {
					ShowTip("102_zoom_lamp_on_lamp_enabled");
					anim.Hide();
					PlayAnimWithSound(m_animLampOpenIdle, "102/33_zoom_lamp_open_fire_idle", true);
					m_inputBlocker.Hide();
				};
			} else {
				m_animLampSetFire.Hide();
				PlayAnimWithSound(m_animLampOpenIdle, "102/33_zoom_lamp_open_fire_idle", true);
			}
		}, Cursor.Type.HandAnimated);

		AddTriggerTask (m_zoneTriggerCloseLightLamp, delegate(Task task) {
			m_zoneTriggerCloseLightLamp.Hide();
			m_zoneFindLamp.Show();
			// Closing the lit lamp shows the lamp pickup and swaps the open-fire sound for the
			// closed-fire loop. The closing animation plays only the first time.
			GameState.SetIfNot(GS_LAMP_CLOSED, true);
			PlaySound("102/33_zoom_lamp_close_fire_idle", true);
			if(!task.complete) {
				m_inputBlocker.Show();
				m_animLampOpenIdle.StopAndHide();
				StopSound("102/33_zoom_lamp_open_fire_idle");
				PlayAnimWithSound(m_animLampFireClose, "102/33_zoom_lamp_closing", false).onFinish += delegate(CompositionSequence anim) {
					anim.Hide();
					m_animLampFireCloseIdle.ShowAndPlay();
					m_inputBlocker.Hide();
				};
			} else {
				m_animLampOpenIdle.StopAndHide();
				StopSound("102/33_zoom_lamp_open_fire_idle");
				m_animLampFireCloseIdle.ShowAndPlay();
			}
		}, Cursor.Type.HandAnimated);

		// The closed burning animation is the object picked up, and taking it stops its fire
		// sound.
		Task lamp = AddFindToolTask ("102_lamp", m_animLampFireCloseIdle.gameObject, m_zoneFindLamp, delegate(Task task) {
			StopSound("102/33_zoom_lamp_close_fire_idle");
		});

		Task stone = AddFindGemTask ("102_gem", m_layerStone.gameObject, m_zoneFindGem, delegate(Task task) {
			// If the lamp and denture are already found, finding the gem closes the zoom.
			if(lamp.complete && dent.complete) {
				DisableAt(ZoomScene.DisablingTime);
			}
		});

		// The name joins the three task names. OnToolFoundFinish checks this composite after each
		// find.
		m_compositeTask = MakeCompositeTask (dent.name + lamp.name + stone.name, new Task[] {
			dent, lamp, stone
		});
	}

	private void AddOpenLampTask ()
	{
		m_openTask = AddTriggerTask(m_zoneTriggerOpenLamp, delegate(Task task) {
			m_zoneTriggerOpenLamp.Hide();
			m_zoneTriggerCloseDarkLamp.Show();
			m_zoneApplyWick.Show();
			// A true result plays the opening animation. Otherwise the opened picture is put back
			// without it.
			if(GameState.SetIfNot(GS_LAMP_OPENED, true)) {
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animLampOpen, "102/33_zoom_lamp_opening", true).onFinish += delegate(CompositionSequence anim) {
					m_inputBlocker.Hide();
					anim.onFinish = null;
					anim.Rewind(false);
					anim.Hide();
					m_animLampClose.Show();
				};	
			} else {
				m_animLampOpen.Hide();
				m_animLampClose.Show();	
			}
		}, Cursor.Type.HandAnimated);
	}
		
	protected override void OnToolFoundFinish (Tool tool)
	{
		base.OnToolFoundFinish (tool);
		if (m_compositeTask.complete) {
			DisableAt(ZoomScene.DisablingTime);
		}
	}
}
