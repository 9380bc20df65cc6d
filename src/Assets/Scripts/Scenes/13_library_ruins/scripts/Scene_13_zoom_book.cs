/*
 * Runs the book zoom in order: taking the wooden dice shows the page-turn zone, turning the page
 * shows the saw zone, and taking the hacksaw closes the zoom. The page callback either records
 * GS_PAGE_TURNED, which the library scene reads, and plays the turn with input blocked, or, when
 * its task is complete, rewinds to the turned state.
 */
using UnityEngine;

public class Scene_13_zoom_book : ZoomSceneWide
{
	[SerializeField] ActiveZone m_zoneTakeSaw;
	[SerializeField] ActiveZone m_zoneTakeWoodenDice;
	[SerializeField] ActiveZone m_zoneTurnPage;
	[SerializeField] CompositionSequence m_animationPageTurn;
	[SerializeField] Sprite m_layerWoodenDice;
	[SerializeField] Sprite m_layerSaw;
	[SerializeField] GameContainer m_layerPageMask;

	public static string GS_PAGE_TURNED = "13_zoom_book_page_turned";

	public override void Awake()
	{
		base.Awake();
		m_zoneTakeSaw.Hide();
		m_zoneTurnPage.Hide();
		m_animationPageTurn.Stop();
	}

	public override void Start()
	{
		base.Start();

		PlaySound("13/13_zoom_book", true);

		AddFindToolTask("13_wooden_dice", m_layerWoodenDice.gameObject, m_zoneTakeWoodenDice, delegate(Task task)
		{
			m_zoneTurnPage.Show();
		});
		AddTriggerTask(m_zoneTurnPage, delegate(Task task)
		{
			m_zoneTurnPage.Hide();
			m_layerPageMask.Hide();
			if (!task.complete)
			{
				GameState.Set(GS_PAGE_TURNED, true);
				PlayAnimWithSound(m_animationPageTurn, "13/13_zoom_book_1", false).onFinish += delegate(CompositionSequence finish)
				{
					m_inputBlocker.Hide();
				};
				m_zoneTakeSaw.Show();
				m_inputBlocker.Show();			
			}
			else
			{
				m_zoneTakeSaw.Show();
				m_animationPageTurn.Rewind(true);
			}
		}, Cursor.Type.HandAnimated);
		AddFindToolTask("13_hacksaw", m_layerSaw.gameObject, m_zoneTakeSaw, delegate(Task task)
		{
			if (task.complete)
			{
				DisableAt(DisablingTime);
			}
		});
	}

	/// <summary>
	/// Closes the zoom right after the hacksaw is picked up; the saw task callback also closes it
	/// when that task is already complete.
	/// </summary>
	protected override void OnToolFoundFinish(Tool tool)
	{
		base.OnToolFoundFinish(tool);
		if (tool.name == "13_hacksaw")
		{
			DisableAt(DisablingTime);
		}
	}
}
