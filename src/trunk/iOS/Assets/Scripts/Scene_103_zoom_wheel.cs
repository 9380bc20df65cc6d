/*
 * Zoomed wheel where the hammer knocks out wood: applying it disables the zoom, and on the first
 * run sets GS_HAMER_APPLYED, drops the tool and closes the zoom once the knocking animation
 * finishes.
 */
using UnityEngine;

public class Scene_103_zoom_wheel : ZoomSceneRound
{
	public const string GS_HAMER_APPLYED = "103_zoom_wheel_hammer_applyed";

	[SerializeField] ActiveZone m_zoneApplyHammer;
	[SerializeField] CompositionSequence m_animWoodKnocking;
	
	public override void Awake()
	{
		base.Awake();

		m_animWoodKnocking.Stop();
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask("103_hammer", m_zoneApplyHammer, delegate(Task task) { 

			DisableWithoutClosing();
			m_zoneApplyHammer.Hide();

			if(!task.complete)
			{
				GameState.Set(GS_HAMER_APPLYED);
				InventoryPanel.instance.DropActiveTool();

				// The complete branch skips this, leaving the zoom disabled but not closed.
				PlayAnimWithSound(m_animWoodKnocking, "103/zoom_34_wheel_knocking_out").onFinish += delegate(CompositionSequence obj) {
			
					Close(m_closeZone);
				};
			}
		},"103_zoom_wheel_on_hammer_applying_zone",true);
	}
}
