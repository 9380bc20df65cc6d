/*
 * Handles the alchemist door close-up, where applying the poker opens the lock and reveals a link
 * to the day alchemy lab. The first application sets the door-opened flag and plays the lock
 * animation; when it finishes, the poker layer hides and the portal appears. On a repeat pass,
 * with the task already complete, the lock animation is rewound and the portal shown at once.
 * Leaving after the door was opened stores a disabled flag under this scene's name.
 * IsPokerMultiUsable is also called by the library door scene.
 */
using System;
using System.Linq;
using UnityEngine;

public class Scene_11_zoom_alchemist_door : ZoomSceneTall
{
	public const string GS_DOOR_WAS_OPENED = "11_zoom_alchemist_door_was_opened";

	[SerializeField]
	private ActiveZone m_zoneApplyPoker;

	[SerializeField]
	private ActiveZone m_portal12AlchemyLabDay;

	[SerializeField]
	private CompositionSequence m_animationLockOpen;

	[SerializeField]
	private Sprite m_layerPocker;

	public override void Awake()
	{
		base.Awake();
		m_animationLockOpen.Stop();
		m_portal12AlchemyLabDay.Hide();
		CreateLevelLink(m_portal12AlchemyLabDay, "12_alchemy_lab_day", Cursor.Type.MoveUp);
	}

	public override void Start()
	{
		base.Start();
		AddApplyToolTask("11_poker", m_zoneApplyPoker, delegate(Task task)
		{
			GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
			m_zoneApplyPoker.Hide();
			isNeededVisit = true;
			if (!task.complete)
			{
				GameState.Set(GS_DOOR_WAS_OPENED);
				PlayAnimWithSound(m_animationLockOpen, "11/11_alchemik_door_lock_opening", false).onFinish += delegate
				{
					m_layerPocker.Hide();
					m_portal12AlchemyLabDay.Show();
				};
			}
			else
			{
				m_animationLockOpen.Rewind();
				m_animationLockOpen.Rewind(true);
				m_portal12AlchemyLabDay.Show();
			}
		}, "11_zoom_alchemist_door_on_apply_pocker_zone", IsPokerMultiUsable(GS_DOOR_WAS_OPENED));
	}

	public override void OnLeave()
	{
		base.OnLeave();
		if (GameState.Has(GS_DOOR_WAS_OPENED))
		{
			// The key is this scene's name plus the ZoomSceneTall suffix.
			GameState.Set(name + ZoomSceneTall.SUFIX_DISABLED, true);
		}
	}

	/// <summary>
	/// Returns true while at least one of the four poker-use states, other than the one passed in,
	/// is still unset. Example: called with the door flag while only the library flag is set, both
	/// oven entries are unset, so it returns true. Once the other three are all set, it returns
	/// false.
	/// </summary>
	public static bool IsPokerMultiUsable(string currentGameState)
	{
		string[] source = new string[4]
		{
			"11_zoom_alchemist_door_was_opened",
			"11_zoom_library_door_destroy",
			"12_zoom_owen_poker_was_used_1",
			"12_zoom_owen_poker_was_used_2"
		};
		return source.Any((string x) => x != currentGameState && !GameState.Has(x));
	}

	public override Vector2? GlobalHintCandidate()
	{
		Vector2? vector = base.GlobalHintCandidate();
		// Falls back to the revealed portal as a hint target only when the base class finds no
		// candidate.
		if (!vector.HasValue && m_portal12AlchemyLabDay.visible)
		{
			return m_portal12AlchemyLabDay.globalPos;
		}
		return vector;
	}
}
