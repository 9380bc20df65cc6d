/*
 * Chisel zoom where two clicks lift the tool in stages before it can be taken. Each trigger hides
 * its zone and the current layer, then shows the next zone and layer; on the first run it also
 * plays the single action sound and sets GS_UPPED_ONCE or GS_UPPED_TWICE, the flags the
 * inside-tower scene reads to pick its chisel layer.
 */
using UnityEngine;
using System;

public class Scene_104_zoom_doloto : ZoomSceneRound
{
	public const string GS_UPPED_ONCE = "104_zoom_doloto_tool_upped_once";
	public const string GS_UPPED_TWICE = "104_zoom_doloto_tool_upped_twice";
	
	//scene elements
	[SerializeField] ActiveZone m_zoneFindTool;
	[SerializeField] ActiveZone m_zoneTriggerUp1;
	[SerializeField] ActiveZone m_zoneTriggerUp2;

	[SerializeField] GameContainer m_layerToolUp1;
	[SerializeField] GameContainer m_layerToolUp2;
	[SerializeField] GameContainer m_layerTool;

	public override void Awake()
	{
		base.Awake();

		m_zoneTriggerUp2.Hide();
		m_zoneFindTool.Hide();

		m_layerTool.Hide();
		m_layerToolUp2.Hide();
	}

	public override void Start()
	{
		base.Start();
		
		AddTriggerTask(m_zoneTriggerUp1, delegate(Task task)
		{

			m_zoneTriggerUp1.Hide();
			m_zoneTriggerUp2.Show();

			m_layerToolUp1.Hide();

			if( !task.complete)
			{
				PlaySound(m_sounds["single_action"]);
				GameState.Set(GS_UPPED_ONCE);
				m_layerToolUp2.ShowAndFadeIn();
			}
			else
			{
				m_layerToolUp2.ShowAndFadeIn();
			}

		}, Cursor.Type.HandAnimated );

		AddTriggerTask(m_zoneTriggerUp2, delegate(Task task)
		{

			m_zoneTriggerUp2.Hide();
			m_zoneFindTool.Show();
			
			m_layerToolUp2.Hide();
			
			if( !task.complete)
			{
				PlaySound(m_sounds["single_action"]);
				GameState.Set(GS_UPPED_TWICE);
				m_layerTool.ShowAndFadeIn();
			}
			else
			{
				// On the complete branch the final layer appears at once rather than fading in.
				m_layerTool.Show();
			}
			
		}, Cursor.Type.HandAnimated );

		AddFindToolTask("104_chisel", m_layerTool.gameObject, m_zoneFindTool, null);

	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);
		DisableAt(ZoomScene.DisablingTime);
	}
}
