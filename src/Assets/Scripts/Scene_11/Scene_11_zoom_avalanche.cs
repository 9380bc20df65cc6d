/*
 * Runs the avalanche close-up, which has two pickups: the stone tool and a paper that reveals a
 * note. Fly and rat animations play at random, with timing bounds 4 and 15. The scene disables
 * itself once the paper flag is set and the stone is held, whichever is collected last. The paper
 * path checks for the stone, and OnToolFoundFinish checks for the paper flag.
 */
using UnityEngine;

public class Scene_11_zoom_avalanche : ZoomSceneTall
{
	public const string GS_PAPER_TOOK = "11_zoom_avalanche_paper_took";

	[SerializeField]
	private ActiveZone m_zoneTakePaper;

	[SerializeField]
	private ActiveZone m_zoneTakeStone;

	[SerializeField]
	private CompositionSequence m_animationFly;

	[SerializeField]
	private CompositionSequence m_animationRat1;

	[SerializeField]
	private CompositionSequence m_animationRat2;

	[SerializeField]
	private Sprite m_layerStone;

	[SerializeField]
	private Sprite m_layerPaper;

	public override void Awake()
	{
		base.Awake();
		m_note.Hide();
		// Uses a subtracting assignment, so running this more than once would shift the note
		// twice.
		m_note.globalPos -= PositionShift;
	}

	public override void Start()
	{
		base.Start();
		PlayRandomAnimation(4f, 15f, m_animationFly, m_animationRat1, m_animationRat2);
		AddFindToolTask("11_stone", m_layerStone.gameObject, m_zoneTakeStone, delegate(Task task)
		{
			if (!task.complete)
			{
				Screen.AddPageToJournal("chapter_02/12_alchemy_lab_day_note");
			}
		});
		AddTriggerTask(m_zoneTakePaper, delegate(Task task)
		{
			m_zoneTakePaper.Hide();
			m_layerPaper.Destroy();
			if (!task.complete)
			{
				m_note.Show();
				m_noteWasVisible = true;
				Screen.AddPageToJournal("chapter_02/11_zoom_avalanche_note");
				m_note.OnFinishFly += delegate
				{
					// On the first pickup, disabling waits until the note's flight finishes and
					// still requires the stone to be held.
					if (m_note.Screen != null && Tools.Have("11_stone"))
					{
						Disable();
					}
				};
				GameState.Set("11_zoom_avalanche_paper_took", true);
			}
			else if (Tools.Have("11_stone"))
			{
				DisableAt(DisablingTime);
			}
		}, Cursor.Type.HandAnimated);
	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);
		// Covers the order where the paper was taken before the stone was found.
		if (GameState.Has("11_zoom_avalanche_paper_took") && tool.name == "11_stone")
		{
			DisableAt(DisablingTime);
		}
	}
}
