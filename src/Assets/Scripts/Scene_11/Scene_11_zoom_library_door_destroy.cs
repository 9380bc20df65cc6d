/*
 * Library door close-up where the poker breaks the door and reveals a link to the library ruins.
 * Applying the poker hides its zone, shows the portal and destroys the rocking-animation object.
 * The first time, it also sets the destroyed flag, drops the active tool, and blocks input while
 * the break animation plays; a repeat pass only rewinds the break animation. Clicking without the
 * poker plays the rocking animation under the same input blocker.
 */
using UnityEngine;

public class Scene_11_zoom_library_door_destroy : ZoomSceneTall
{
	public const string GS_DOOR_WAS_DESTROYED = "11_zoom_library_door_destroy";

	[SerializeField]
	private ActiveZone m_zoneApplyPoker;

	[SerializeField]
	private ActiveZone m_portalLibraryRuins;

	[SerializeField]
	private CompositionSequence m_animationApplyPoker;

	[SerializeField]
	private CompositionSequence m_animationIdle;

	[SerializeField]
	private CompositionSequence m_animationPushDoor;

	public override void Awake()
	{
		base.Awake();
		m_animationApplyPoker.StopAndHide();
		m_animationPushDoor.Stop();
		m_animationIdle.ShowAndPlay();
		m_portalLibraryRuins.Hide();
		CreateLevelLink(m_portalLibraryRuins, "13_library_ruins", Cursor.Type.MoveUp);
	}

	public override void Start()
	{
		base.Start();
		PlaySound("11/11_zoom_library_door", true);
		AddApplyToolTask("11_poker", m_zoneApplyPoker, delegate(Task task)
		{
			m_zoneApplyPoker.Hide();
			m_portalLibraryRuins.Show();
			Object.Destroy(m_animationPushDoor.gameObject);
			if (!task.complete)
			{
				DisableWithoutClosing();
				GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
				GameState.Set("11_zoom_library_door_destroy");
				// Input stays blocked from the start of the break animation until its onFinish
				// hides the blocker.
				m_inputBlocker.Show();
				PlayAnimWithSound(m_animationApplyPoker, "11/11_zoom_library_door_break_door").onFinish += delegate
				{
					m_inputBlocker.Hide();
				};
			}
			else
			{
				m_animationApplyPoker.Rewind(true);
			}
		}, "11_zoom_library_door_destroy_on_apply_pocker_zone", Scene_11_zoom_alchemist_door.IsPokerMultiUsable("11_zoom_library_door_destroy")).onNoTool += delegate
		{
			m_inputBlocker.Show();
			PlayAnimWithSound(m_animationPushDoor, "11/11_zoom_library_door_door_rocking").onFinish += delegate
			{
				m_inputBlocker.Hide();
			};
		};
	}
}
