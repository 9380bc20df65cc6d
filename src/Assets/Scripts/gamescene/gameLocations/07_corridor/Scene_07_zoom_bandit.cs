/*
 * Bandit zoom. Opening the bag shows the note and plate zones. Finding the plate and picking up
 * the note each set a GameState flag. When both flags are set (IsComplete), the zoom disables
 * itself; if the note came last, the zoom closes after the note finishes flying.
 */
using UnityEngine;

public class Scene_07_zoom_bandit : ZoomSceneTall
{
	public const string GS_PLATE_FOUND = "07_zoom_bandit_plate_found";
	public const string GS_NOTE_FOUND = "07_zoom_bandit_note_found";

	[SerializeField] private ActiveZone m_zoneFindNote;
	[SerializeField] private ActiveZone m_zoneFindPlate;
	[SerializeField] private ActiveZone m_zoneOpenBag;
	[SerializeField] private ActiveZone m_zoneTip;

	[SerializeField] private CompositionSequence m_animationOpenBag;
	[SerializeField] private CompositionSequence m_animationCloseBag;

	[SerializeField] private Sprite m_layerNote;
	[SerializeField] private Sprite m_layerPlate;

	[SerializeField] private LocalizedText m_text;

	public override void Awake()
	{
		base.Awake();

		m_note.Hide();
		// The inherited note object is hidden and offset by PositionShift before it is ever shown.
		m_note.globalPos -= PositionShift;

		m_zoneFindNote.Hide();
		m_zoneFindPlate.Hide();

		m_animationOpenBag.Hide();
	}

	public override void Start()
	{
		base.Start();

		PlaySound("07/07_bandit_groaning", true);
		ShowTipOnClick(m_zoneTip, "07_click_on_bandit");

		AddTriggerTask(m_zoneOpenBag, (Task task) =>
		{
			PlaySound("07/07_zoom_bandit_open_beg", false);

			// Bag anim
			m_animationCloseBag.StopAndHide();
			m_animationCloseBag.Hide();
			m_animationOpenBag.Show();

			m_zoneOpenBag.Hide();
			m_zoneFindNote.Show();
			m_zoneFindPlate.Show();
		}, Cursor.Type.HandAnimated);

		AddFindToolTask("07_plate#2", m_layerPlate.gameObject, m_zoneFindPlate, (Task task) =>
		{
			m_zoneFindPlate.Hide();

			// The flag is set only on the first completion, not when a finished task is replayed.
			if (!task.complete)
			{
				GameState.Set(GS_PLATE_FOUND, true);
			}
		});

		AddTriggerTask(m_zoneFindNote, (Task task) =>
		{
			m_zoneFindNote.Hide();
			m_layerNote.Destroy();
			// The journal page, the note display and the flags happen only on first completion;
			// the layer and zone are removed in either case.
			if (!task.complete)
			{
				// Add page
				Screen.AddPageToJournal("chapter_01/07_zoom_bandit_paper");
				m_note.Show();

				// Save state
				m_noteWasVisible = true;
				GameState.Set(GS_NOTE_FOUND, true);
			}

			// Covers the note being found last; when the plate comes last, OnToolFoundFinish
			// handles disabling.
			if (IsComplete)
			{
				DisableWithoutClosing();

				// Wait for the note to finish flying
				m_note.OnFinishFly += () =>
					{
						// Closes only if the note still has a Screen once its flight ends.
						if (m_note.Screen != null)
						{
							Close(m_closeButton);
						}
					};
			}

		}, Cursor.Type.HandAnimated);
	}

	public static bool IsComplete
	{
		get
		{
			return GameState.Has(GS_PLATE_FOUND) && GameState.Has(GS_NOTE_FOUND);
		}
	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);

		if (IsComplete)
		{
			DisableAt(DisablingTime);
		}
	}
}
