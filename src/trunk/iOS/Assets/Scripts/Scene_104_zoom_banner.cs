/*
 * Banner zoom in three steps: raise the flag, cut with the stylet, then pick up the steel sphere.
 * Each callback hides its zone and shows the next, blocking input while the first-run animation
 * plays; the complete branches rewind the animations instead of playing them. Finding the tool
 * disables the zoom after ZoomScene.DisablingTime.
 */
using System;
using UnityEngine;

public class Scene_104_zoom_banner : ZoomSceneTall
{
	public const string GS_FLAG_MOVED = "104_zoom_banner_flag_moved";

	[SerializeField] ActiveZone m_zoneApplyKnife;
	[SerializeField] ActiveZone m_zoneFindBalls;
	[SerializeField] ActiveZone m_zoneTriggerMoveFlag;

	[SerializeField] CompositionSequence m_animFlag;
	[SerializeField] CompositionSequence m_animSection;
	[SerializeField] CompositionSequence m_animSpider;
	[SerializeField] Sprite m_layerBall01;
	[SerializeField] Sprite m_layerBall02;

	public override void Awake()
	{
		base.Awake();

		m_animFlag.Stop();
		m_animSection.StopAndHide();

		PlayRandomAnimation(7,15,m_animSpider);

		m_zoneApplyKnife.Hide();
		m_zoneFindBalls.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneTriggerMoveFlag, delegate(Task task)
		{
			
			m_zoneTriggerMoveFlag.Hide();
			m_zoneApplyKnife.Show();

			if (!task.complete)
			{
				GameState.Set(GS_FLAG_MOVED);
				
				m_inputBlocker.Show();

				// Input is unblocked only when the flag animation finishes.
				PlayAnimWithSound(m_animFlag,"104/zoom_35_baner_flag_up").onFinish += delegate(CompositionSequence anim) { 
					
					m_inputBlocker.Hide();	
				};
			}
			else 
			{
				m_animFlag.Rewind(false);
				m_animFlag.Rewind();
			}

		},Cursor.Type.HandAnimated);

		AddApplyToolTask("105_stylet", m_zoneApplyKnife, delegate(Task task) { 
			
			m_zoneApplyKnife.Hide();
			m_zoneFindBalls.Show();
			
			if (!task.complete)
			{
				m_inputBlocker.Show();
				
				PlayAnimWithSound(m_animSection,"104/zoom_35_baner_section").onFinish += delegate(CompositionSequence anim) { 

					
					m_inputBlocker.Hide();	
				};

			}
			else 
			{
				m_animSection.Show();
				m_animSection.Rewind();
			}

		},"104_zoom_banner_on_knife_applying_zone",false);

		AddFindToolTask("104_steel_sphere", m_layerBall01.gameObject, m_zoneFindBalls, delegate(Task task) {
			
			// The second ball layer is destroyed here; the first is the object handed to the find
			// task.
			m_layerBall02.Destroy();

		});
	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);
		DisableAt(ZoomScene.DisablingTime);
	}
}
