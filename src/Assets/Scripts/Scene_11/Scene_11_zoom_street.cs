/*
 * Daytime street close-up where the guard scene gates the poker pickup. Clicking the guard zone
 * reveals the corpse tip zone. The first time, it sets the guard flag, unlocks a movie entry, and
 * pauses the idle loop for the subtitled guard movie, then restores the loop, shows the poker zone
 * and a tip. Later passes show the poker zone straight away. Drip, sparrow and fly animations run
 * at random times. While the pointer is over the guard zone, DoUpdate pushes a hand cursor near
 * the poker and a zoom cursor elsewhere.
 */
using UnityEngine;

public class Scene_11_zoom_street : QuestScene
{
	private const string MOVIE_GUARD = "11_guard";

	private const float MOVIE_DURATION_GUARD = 22.66f;

	public const string GS_GUARD_VIDEO_PLAYED = "11_zoom_street_guard_video_played";

	[SerializeField]
	private ActiveZone m_portalBack;

	[SerializeField]
	private ActiveZone m_zoneFindToolPoker;

	[SerializeField]
	private ActiveZone m_zoneTip;

	[SerializeField]
	private ActiveZone m_zoneTriggerGuard;

	[SerializeField]
	private CompositionSequence m_animationDrop1;

	[SerializeField]
	private CompositionSequence m_animationDrop2;

	[SerializeField]
	private CompositionSequence m_animationDrop3;

	[SerializeField]
	private CompositionSequence m_animationDrop4;

	[SerializeField]
	private CompositionSequence m_animationFly;

	[SerializeField]
	private CompositionSequence m_animationSparrow1;

	[SerializeField]
	private CompositionSequence m_animationSparrow2;

	[SerializeField]
	private Sprite m_layerPoker;

	/// <summary>
	/// True between the guard zone's mouse-enter and mouse-leave events; DoUpdate reads it every
	/// frame.
	/// </summary>
	private bool m_isMouswEnter;

	public override void Awake()
	{
		base.Awake();
		CreateLevelLink(m_portalBack, "11_street_day", true, Cursor.Type.MoveDown);
		// Both zones stay hidden until the guard trigger runs.
		m_zoneFindToolPoker.Hide();
		m_zoneTip.Hide();
	}

	public override void Start()
	{
		base.Start();
		m_zoneTriggerGuard.onMouseEnter += delegate
		{
			m_isMouswEnter = true;
		};
		m_zoneTriggerGuard.onMouseLeave += delegate
		{
			m_isMouswEnter = false;
		};
		ShowTipOnClick(m_zoneTip, "11_zoom_street_tip_on_corpse_1", "11_zoom_street_tip_on_corpse_2");
		PlaySound("11/11_zoom_street_idle", true);
		PlayRandomAnimation(5f, 15f, m_animationDrop1, m_animationDrop2, m_animationDrop3, m_animationDrop4);
		PlayRandomAnimation(m_animationSparrow1, "11/11_zoom_street_sparrow", 0f, 12f, 5f);
		PlayRandomAnimation(m_animationSparrow2, "11/11_zoom_street_sparrow", 0f, 12f, 5f);
		PlayRandomAnimation(5f, 10f, m_animationFly);
		AddTriggerTask(m_zoneTriggerGuard, delegate(Task task)
		{
			m_zoneTriggerGuard.Hide();
			m_zoneTip.Show();
			if (!task.complete)
			{
				GameState.Set("11_zoom_street_guard_video_played", true);
				StopSound("11/11_zoom_street_idle");
				// The concatenation yields the key "movie_unlock_2".
				GameState.Set("movie_unlock_" + 2);
				PlayDialogMovie("11_guard", 22.66f, "11_guard.srt", "movie_voice/11_guard", "movie_sound/11_guard").onFinish += delegate
				{
					// The idle loop was stopped before the movie, so it is restarted only after
					// the movie ends.
					PlaySound("11/11_zoom_street_idle", true);
					m_zoneFindToolPoker.Show();
					ShowTip("11_zoom_street_on_guard_video_played");
				};
			}
			else
			{
				m_zoneFindToolPoker.Show();
			}
		}, Cursor.Type.Zoom);
		AddFindToolTask("11_poker", m_layerPoker.gameObject, m_zoneFindToolPoker);
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		if (m_isMouswEnter)
		{
			// Example: a pointer 150 units from the poker zone's position gives the hand cursor,
			// while 250 units gives the zoom cursor; the threshold is 200.
			if (Vector2.Distance(m_zoneFindToolPoker.globalPos, App.mousePosition2D) < 200f)
			{
				// PushCursor is called on every update while the pointer flag is set, not just
				// once on entry.
				App.PushCursor(Cursor.Type.HandAnimated);
			}
			else
			{
				App.PushCursor(Cursor.Type.Zoom);
			}
		}
	}

	protected override void FirstVisit(Scene scene)
	{
		base.FirstVisit(scene);
		ShowTip("11_zoom_street_on_first_visit");
		Screen.AddPageToJournal("chapter_02/11_zoom_street_note");
	}

	public override Vector2? GlobalHintCandidate()
	{
		Vector2? vector = base.GlobalHintCandidate();
		if (!vector.HasValue)
		{
			// When the base finds no hint, points at the back portal and records that a transition
			// was hinted and which portal it was.
			vector = m_portalBack.globalPos;
			GameState.Set("is_transition_hinted");
			GameState.Set("is_portal_hinted", m_portalBack.name);
		}
		return vector;
	}
}
