/*
 * Unfolds a paper in a zoom. Three turn zones are revealed one at a time, each swapping to the
 * next of four paper layers, with fades and a sound on first play and instant swaps on replay. The
 * third turn sets 29_code_showed. The final take-note zone adds a journal page, marks 27_zoom_cart
 * as needing a visit and disables the zoom after the note flies.
 */
using UnityEngine;

public class Scene_29_zoom_hollow : ZoomSceneRound
{
	public const string GS_CODE_SHOED = "29_code_showed";

	[SerializeField]
	private ActiveZone m_zoneTurn1;

	[SerializeField]
	private ActiveZone m_zoneTurn2;

	[SerializeField]
	private ActiveZone m_zoneTurn3;

	[SerializeField]
	private ActiveZone m_zoneTakeNote;

	[SerializeField]
	private Sprite m_layerPaper1;

	[SerializeField]
	private Sprite m_layerPaper2;

	[SerializeField]
	private Sprite m_layerPaper3;

	[SerializeField]
	private Sprite m_layerPaper4;

	public override void Awake()
	{
		base.Awake();
		m_note.Hide();
		m_note.globalPos -= PositionShift;
		// Only the first turn zone and the first paper layer start visible; each trigger reveals
		// the next zone, which keeps the turns in order.
		m_zoneTurn2.Hide();
		m_zoneTurn3.Hide();
		m_layerPaper2.Hide();
		m_layerPaper3.Hide();
		m_layerPaper4.Hide();
		m_zoneTakeNote.Hide();
	}

	public override void Start()
	{
		base.Start();
		AddTriggerTask(m_zoneTurn1, delegate(Task task)
		{
			m_zoneTurn1.Hide();
			m_zoneTurn2.Show();
			if (!task.complete)
			{
				PlaySound(m_sounds["paper"], false);
				m_layerPaper1.FadeOutAndHide();
				m_layerPaper2.ShowAndFadeIn();
			}
			else
			{
				m_layerPaper1.Hide();
				m_layerPaper2.Show();
			}
		}, Cursor.Type.HandAnimated);
		AddTriggerTask(m_zoneTurn2, delegate(Task task)
		{
			m_zoneTurn2.Hide();
			m_zoneTurn3.Show();
			if (!task.complete)
			{
				PlaySound(m_sounds["paper"], false);
				m_layerPaper2.FadeOutAndHide();
				m_layerPaper3.ShowAndFadeIn();
			}
			else
			{
				m_layerPaper2.Hide();
				m_layerPaper3.Show();
			}
		}, Cursor.Type.HandAnimated);
		AddTriggerTask(m_zoneTurn3, delegate(Task task)
		{
			m_zoneTurn3.Hide();
			m_zoneTakeNote.Show();
			if (!task.complete)
			{
				PlaySound(m_sounds["paper"], false);
				GameState.Set("29_code_showed", true);
				m_layerPaper3.FadeOutAndHide();
				m_layerPaper4.ShowAndFadeIn();
			}
			else
			{
				m_layerPaper3.Hide();
				m_layerPaper4.Show();
			}
			// Sits outside the branch, so the tip also appears on replay.
			ShowTip("29_zoom_hollow_paper_opened");
		}, Cursor.Type.HandAnimated);
		AddTriggerTask(m_zoneTakeNote, delegate(Task task)
		{
			m_zoneTakeNote.Hide();
			m_layerPaper4.Hide();
			if (!task.complete)
			{
				SetNeedToVisitScene("27_zoom_cart");
				base.isNeededVisit = false;
				Screen.AddPageToJournal("chapter_04/27_zoom_cart_note_1");
				m_note.Show();
				m_noteWasVisible = true;
				DisableWithoutClosing();
				m_note.OnFinishFly += delegate
				{
					// Unity's null check on this guards against the scene object having been
					// destroyed before the note's flight ends.
					if (this != null)
					{
						DisableAt(ZoomScene.DisablingTime);
					}
				};
			}
		}, Cursor.Type.HandAnimated);
	}
}
