/*
 * Runs the round peephole close-up on the alchemist's door. Applying the alchemist sign inserts
 * it, opens the door and reveals a zoom link to the door close-up. The first application chains
 * two animations, swaps the idle loop from closed to open between them, and shows a tip at the
 * end. A repeat pass, with the task already complete, sets the same final visibility at once
 * without playing anything. Start keeps the door-zoom zone hidden when the disabled key for this
 * scene is stored.
 */
using UnityEngine;

public class Scene_11_zoom_alchemist_view_hole : ZoomSceneRound
{
	[SerializeField]
	private ActiveZone m_zoneApplySymbol;

	[SerializeField]
	private ActiveZone m_zoneZoomAlchemistDoor;

	[SerializeField]
	private CompositionSequence m_animationOpenDoor;

	[SerializeField]
	private CompositionSequence m_animationSymbolInsert;

	[SerializeField]
	private CompositionSequence m_animationIdelDoorClose;

	[SerializeField]
	private CompositionSequence m_animationIdleDoorOpen;

	public override void Awake()
	{
		base.Awake();
		m_animationOpenDoor.StopAndHide();
		m_animationSymbolInsert.Stop();
		m_animationIdleDoorOpen.StopAndHide();
		m_zoneZoomAlchemistDoor.Hide();
		CreateZoomLink(m_zoneZoomAlchemistDoor, "11_zoom_alchemist_door");
	}

	public override void Start()
	{
		base.Start();
		// The key is built from this scene's name and the ZoomSceneTall suffix.
		if (GameState.Has(name + ZoomSceneTall.SUFIX_DISABLED))
		{
			m_zoneZoomAlchemistDoor.Hide();
		}
		AddApplyToolTask("11_alchemist_sign", m_zoneApplySymbol, delegate(Task task)
		{
			m_zoneApplySymbol.Hide();
			if (!task.complete)
			{
				PlayAnimWithSound(m_animationSymbolInsert, "11/11_zooms_alchemik_view_hole_symbol_insert").onFinish += delegate(CompositionSequence finish)
				{
					// The closed-door idle loop is replaced by the open-door loop before the
					// door-opening animation starts, and the spent insert animation is hidden.
					m_animationIdelDoorClose.StopAndHide();
					m_animationIdleDoorOpen.ShowAndPlay();
					finish.Hide();
					PlayAnimWithSound(m_animationOpenDoor, "11/11_zooms_alchemik_view_hole_door_open").onFinish += delegate
					{
						m_zoneZoomAlchemistDoor.Show();
						ShowTip("11_zoom_alchemist_view_hole_after_symbol_applyed");
					};
				};
			}
			else
			{
				// Reaches the same end state as the animated branch: door zoom visible, open-door
				// idle looping, insert hidden.
				m_zoneZoomAlchemistDoor.Show();
				m_animationSymbolInsert.Hide();
				m_animationOpenDoor.Show();
				m_animationOpenDoor.Rewind();
				m_animationOpenDoor.Rewind(true);
				m_animationIdelDoorClose.StopAndHide();
				m_animationIdleDoorOpen.ShowAndPlay();
			}
		}, "11_zoom_alchemist_view_hole_on_apply_symbol_zone");
	}
}
