/*
 * Runs a chain of zoom steps. Finding bark gives 28_bark and opens the apply zone, where moss and
 * bark must both be applied. The composite task over those two opens the axe zone, using the axe
 * reveals the reed zone, and applying 27_reed yields 28_dust_reed before the zoom disables itself.
 * Each callback has two branches: when task.complete is false it plays the animation with sound,
 * otherwise it rewinds the animation instead of playing it. Zones are hidden in Awake and shown
 * only by the step before them, which keeps the steps in order.
 */
using System;
using UnityEngine;

public class Scene_28_zoom_snag : ZoomSceneWide
{
	public const string ZOOM_28_SNAG_COMPOSITION_TASK = "zoom_28_snag_composition_task";

	public const string GS_28_ZOOM_SNAG_COMPOSITION_TASK_COMPLETE = "gs_28_zoom_snag_composition_task_complete";

	[SerializeField]
	private ActiveZone m_zoneApplyBarkAndMoss;

	[SerializeField]
	private ActiveZone m_zoneFindBark;

	[SerializeField]
	private ActiveZone m_zoneUseAxe;

	[SerializeField]
	private ActiveZone m_zoneApplyReed;

	[SerializeField]
	private ActiveZone m_zoneShowAxeTip;

	[SerializeField]
	private CompositionSequence m_animationApplyMoss;

	[SerializeField]
	private CompositionSequence m_animationApplyBark;

	[SerializeField]
	private CompositionSequence m_animationApplyReed;

	[SerializeField]
	private CompositionSequence m_animationFindBark;

	[SerializeField]
	private CompositionSequence m_animationUseAxe;

	[SerializeField]
	private Sprite m_layerBark;

	[SerializeField]
	private Sprite m_layerMoss;

	public override void Awake()
	{
		base.Awake();
		m_animationApplyMoss.Stop();
		m_animationApplyBark.Stop();
		m_animationApplyReed.StopAndHide();
		m_animationFindBark.Stop();
		m_animationUseAxe.Stop();
		m_layerBark.Hide();
		m_layerMoss.Hide();
		// Until the composite flag is set, clicking the axe zone only gives a tip; the zone is
		// hidden below and first shown when the composite task completes.
		m_zoneUseAxe.onMouseClick += delegate
		{
			if (!GameState.Has("gs_28_zoom_snag_composition_task_complete"))
			{
				ShowTip("28_zoom_snag_on_axe_click");
			}
		};
		m_zoneUseAxe.Hide();
		m_zoneApplyReed.Hide();
		m_zoneApplyBarkAndMoss.Hide();
	}

	public override void Start()
	{
		base.Start();
		AddTriggerTask(m_zoneFindBark, delegate(Task task)
		{
			m_zoneFindBark.Hide();
			m_zoneApplyBarkAndMoss.Show();
			if (!task.complete)
			{
				// Marks the scene as still needing a visit until TryToAddTool hands over the bark.
				base.isNeededVisit = true;
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animationFindBark, m_sounds["find_bark"], false).onFinish += delegate
				{
					m_inputBlocker.Hide();
					TryToAddTool("28_bark");
				};
			}
			else
			{
				m_animationFindBark.Rewind(true);
				TryToAddTool("28_bark");
			}
		}, Cursor.Type.HandAnimated);
		m_zoneApplyBarkAndMoss.onMouseClick += delegate
		{
			// Gives a random wrong-tool tip for any active tool other than moss or bark, and a
			// hint when no tool is held.
			if (GenericPanel<InventoryPanel>.instance.activeTool != null)
			{
				if (GenericPanel<InventoryPanel>.instance.activeTool.name != "28_moss" && GenericPanel<InventoryPanel>.instance.activeTool.name != "28_bark")
				{
					ShowRandomTip("wrong_tool_1", "wrong_tool_2", "wrong_tool_3");
				}
			}
			else
			{
				ShowTip("28_zoom_snag_on_apply_tool_zone");
			}
		};
		ApplyToolTask applyToolTask = AddApplyToolTask("28_moss", m_zoneApplyBarkAndMoss, delegate(Task task)
		{
			if (!task.complete)
			{
				PlayAnimWithSound(m_animationApplyMoss, m_sounds["apply_moss"], false);
			}
			else
			{
				m_animationApplyMoss.Rewind(false);
				m_animationApplyMoss.Rewind(true);
			}
		}, false);
		// The task's own wrong-tool reaction is cleared, which leaves the zone's click handler
		// above to respond to other tools.
		applyToolTask.onWrongTool = null;
		ApplyToolTask applyToolTask2 = AddApplyToolTask("28_bark", m_zoneApplyBarkAndMoss, delegate(Task task)
		{
			if (!task.complete)
			{
				PlayAnimWithSound(m_animationApplyBark, m_sounds["aply_bark"], false);
			}
			else
			{
				m_animationApplyBark.Rewind(true);
			}
		}, false);
		applyToolTask2.onWrongTool = null;
		ShowTipOnClick(m_zoneShowAxeTip, new string[1] { "28_zoom_snag_on_axe_click" });
		// Completes only after both apply tasks. The 1.1 second input block runs only when
		// SetIfNot returns true for the completion flag.
		MakeCompositeTask("zoom_28_snag_composition_task", applyToolTask, applyToolTask2).onComplete += delegate
		{
			m_zoneApplyBarkAndMoss.Hide();
			m_zoneShowAxeTip.Hide();
			m_zoneUseAxe.Show();
			if (GameState.SetIfNot("gs_28_zoom_snag_composition_task_complete", true))
			{
				m_inputBlocker.Show();
				AddTimer(1.1f, delegate
				{
					m_inputBlocker.Hide();
				});
			}
		};
		AddTriggerTask(m_zoneUseAxe, delegate(Task task)
		{
			// Swaps the moss and bark animations for static layers, both on first play and on
			// replay.
			m_zoneUseAxe.Hide();
			m_zoneApplyReed.Show();
			m_animationApplyMoss.Hide();
			m_animationApplyBark.Hide();
			m_layerBark.Show();
			m_layerMoss.Show();
			if (!task.complete)
			{
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animationUseAxe, m_sounds["use_axe"], false).onFinish += delegate
				{
					m_inputBlocker.Hide();
					ShowTip("28_zoom_snag_after_bark_crushing");
				};
			}
			else
			{
				m_animationUseAxe.Rewind(false);
				m_animationUseAxe.Rewind(true);
			}
		}, Cursor.Type.HandAnimated);
		AddApplyToolTask("27_reed", m_zoneApplyReed, delegate(Task task)
		{
			m_zoneApplyReed.Hide();
			if (!task.complete)
			{
				m_isFirstVisit = true;
				PlayAnimWithSound(m_animationApplyReed, m_sounds["apply_reed"], false).onFinish += delegate
				{
					TryToAddTool("28_dust_reed", delegate
					{
						DisableAt(ZoomScene.DisablingTime);
					});
				};
			}
			else
			{
				m_animationApplyReed.Rewind(true);
				TryToAddTool("28_dust_reed", delegate
				{
					DisableAt(ZoomScene.DisablingTime);
				});
			}
		}, false);
	}

	private void TryToAddTool(string name, Action<ToolFoundScreen> onToolFound = null)
	{
		// Adds the tool, shows its found screen and clears isNeededVisit only when the tool is not
		// already owned; when it is owned nothing happens, and onToolFound is not called.
		if (!Tools.Have(name))
		{
			ToolFoundScreen.Show(Tools.Add(name), onToolFound);
			base.isNeededVisit = false;
		}
	}
}
