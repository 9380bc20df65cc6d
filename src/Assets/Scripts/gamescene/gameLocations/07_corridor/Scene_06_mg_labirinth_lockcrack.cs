/*
 * Sets up the lock-crack minigame inside the labyrinth's main minigame scene. Start positions this
 * scene and parents it under mg06_mainScene. It makes each circle's win slide the pass key to the
 * next stored position, and the last circle's win reports completion to the main scene. CheckWin
 * adds a one-time opening sound and a slide-away of a hiding detail on top of the base win check.
 */
using System;
using UnityEngine;

public class Scene_06_mg_labirinth_lockcrack : LockCrackScene
{
	mg06_mainScene m_mainscene;
	/// <summary>
	/// Needs one more entry than the highest circle Index: entry 0 is the key's start, and a win of
	/// the circle with Index i moves the key to entry i+1.
	/// </summary>
	[SerializeField] private Vector2[] m_paskeyPositions;

    [SerializeField] private GameElement m_HidingDetal;

	public override void Start()
	{
		// Show inventory panel, hide minigame panel
		GenericPanel<InventoryPanel>.Show();
		GenericPanel<MinigamePanel>.Hide();
        
		transform.localPosition = new Vector3(App.ScreenWidth / 2f, App.ScreenHeight / 2f, 1500f);
		base.Start();

		m_mainscene = mg06_mainScene.Instance;
        // The z shift is applied to wherever base.Start left the position, not to the 1500 set
        // above.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - 1000.0f);
        
        m_mainscene.PrepareSceneForMG();
		transform.parent = m_mainscene.transform;

		foreach (var circle in Circles)
		{
			circle.OnCircleWin = (t_circkle) =>
			{
				PassKey.RunAction(Actions.LocalMoveTo.Create(0.3f,
						new Vector3(m_paskeyPositions[t_circkle.Index + 1].x, m_paskeyPositions[t_circkle.Index + 1].y, PassKey.transform.localPosition.z)));
			};
		}

		// Uses += so the last circle keeps the pass-key move assigned in the loop and also
		// completes the minigame.
		Circles[Circles.Length - 1].OnCircleWin += (t_circkle) => m_mainscene.onCompleteMG();
		PassKey.transform.localPosition = new Vector3(m_paskeyPositions[0].x, m_paskeyPositions[0].y, PassKey.transform.localPosition.z);

		OnClose += (LockCrackScene scr) =>
		{
			m_mainscene.m_currentStage.ShowPortals();
		};

	}

	public override void CheckWin()
	{
		base.CheckWin();

		// m_isWin makes the sound, the slide and OnComplete happen once, even if CheckWin keeps
		// being called after the lock is solved.
		if (!IsWin() || m_isWin)
			return;

		PlaySound("06/06_open_lok", false);
		m_isWin = true;
	    m_HidingDetal.RunAction(Actions.MoveBy.Create(0.4f, new Vector3() {x = -300f}));
		OnComplete();
	}
}
