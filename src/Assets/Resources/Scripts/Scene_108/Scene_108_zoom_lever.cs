/*
 * Controls the lever zoom, where a set of CylinderComponent instances forms a code. The cylinders
 * become clickable only after the mini-tower zoom has been visited; until then a tip zone stands
 * in for them. Every frame, DoUpdate checks whether all cylinders report completion. Once they do,
 * the cylinders are disabled, the holder opens once and the pass is stored. The final zone, which
 * ends the game, appears only when the cat gate lever is turned, both lever tools have been used
 * and the pass is stored.
 */
using UnityEngine;

public class Scene_108_zoom_lever : ZoomSceneWide
{
	public const string GS_PASS_CYLINDERS = "108_zoom_lever_pass_cylinders";

	[SerializeField] ActiveZone m_zoneFinal = null;
	[SerializeField] ActiveZone m_zoneMgTip = null;
	[SerializeField] ActiveZone m_zoneFinalTip = null;
	[SerializeField] ActiveZone m_zoneFindWhizzbang = null;
	[SerializeField] ActiveZone m_zoneMoveCylindersTip = null;
	[SerializeField] CompositionSequence m_animHolder = null;
	[SerializeField] CompositionSequence m_animHolderOpening = null;
	[SerializeField] CompositionSequence m_animRod = null;
	[SerializeField] Sprite m_layerWhizzbang = null;
	/// <summary>
	/// The actual length comes from the inspector; STATES_COUNT only sizes the default array.
	/// </summary>
	[SerializeField] CylinderComponent[] m_cylinders = new CylinderComponent[CylinderComponent.STATES_COUNT];

	/// <summary>
	/// Stops the replay branch in DoUpdate from rewinding the holder and rod on every frame once
	/// the pass was already stored.
	/// </summary>
	private bool m_passHandled = false;

	public override void Awake()
    {
        base.Awake();

		PlaySound("108/39_locking_lever_button", true);
		m_zoneFinal.Hide();

		m_animHolderOpening.StopAndHide();
		m_animRod.Stop();

		m_zoneMgTip.Hide();
    }

	public override void Start()
	{
		base.Start();

		ShowTipOnClick(m_zoneMoveCylindersTip, "108_zoom_lever_on_sings_click");
		ShowTipOnClick(m_zoneFinalTip, "108_zoom_lever_on_lever_click_while_password_wrong");
		ShowTipOnClick(m_zoneMgTip, "108_zoom_lever_mg_flootgate_not_complete");


		if (GameState.Has("106_zoom_mini_tower_visited"))
		{
			foreach(CylinderComponent cylinder in m_cylinders)
				cylinder.Enable();
		}

		m_zoneMoveCylindersTip.visible = !GameState.Has("106_zoom_mini_tower_visited");

		AddFindToolTask("108_whizzbang", m_layerWhizzbang.gameObject, m_zoneFindWhizzbang);

		// Same preconditions as the tip check in DoUpdate, plus the stored pass.
		m_zoneFinal.visible = GameState.Has("108_mg_floodgate_cat_lever_turned")
							&& Tools.AlreadyBeenUsed("105_lever")
							&& Tools.AlreadyBeenUsed("107_lever")
							&& GameState.Has(GS_PASS_CYLINDERS);

		AddTriggerTask(m_zoneFinal, task =>
		{
			m_zoneFinal.Hide();

			// The first completion unlocks movie 8 and marks the game complete before the outro.
			// On a replay the task is already complete, so the player goes to the main menu
			// instead.
			if (task.complete == false)
			{
				GameState.Set("movie_unlock_" + 8);
				GameState.Set("ce_complete");
				StopSound("108/39_locking_lever_button");
				GoToLevel("199_outro_screen");
			}
			else
			{
				IngamePanel.HideDynamically();
				m_inputBlocker.Show();
				StopSound("108/39_locking_lever_button");

				App.LoadLevel("main_menu");
			}
		},
		Cursor.Type.HandAnimated);
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		// While the code stays correct, this block runs on every frame; only the SetIfNot branch
		// and the m_passHandled branch are one-shot.
		if (CheckPassword() == true )
		{
			m_zoneFinalTip.Hide();

			// The minigame tip stays visible while any gate precondition for the final zone is
			// still missing.
			m_zoneMgTip.visible = !(GameState.Has("108_mg_floodgate_cat_lever_turned")
									&& Tools.AlreadyBeenUsed("105_lever")
									&& Tools.AlreadyBeenUsed("107_lever"));

			foreach(CylinderComponent cylinder in m_cylinders)
				cylinder.Disable();

			m_animHolder.Hide();

			if (GameState.SetIfNot(GS_PASS_CYLINDERS))
			{
				m_passHandled = true;
				m_zoneFinal.Show();
				m_inputBlocker.Show();
				// Input stays blocked until the holder opening finishes, and the rod animation
				// plays alongside it.
				PlayAnimWithSound(m_animHolderOpening, "108/39_locking_lever_holder_opening", false)
					.onFinish += (anim) =>
					{
							m_inputBlocker.Hide();
							PlaySound("108/39_locking_lever_rod_unlock");
					};
				PlayAnimWithSound(m_animRod, "108/39_locking_lever_rod", false);
			}
			else if (!m_passHandled)
			{
				m_passHandled = true;
				m_animHolderOpening.Rewind();
				m_animHolderOpening.Rewind(reverse: true);
				m_animRod.Rewind();
				m_animRod.Rewind(reverse: true);
			}
		}
	}

	private bool CheckPassword()
	{
		// An empty cylinder array counts as solved.
		foreach(CylinderComponent cylinder in m_cylinders)
		{
			if(cylinder.m_isComplete == false)
				return false;
		}

		return true;
	}

	protected override void FirstVisit(Scene scene)
	{
		Screen.AddPageToJournal("chapter_05/108_zoom_lever_note");
		base.FirstVisit(scene);
	}

	public override System.Nullable<Vector2> GlobalHintCandidate()
	{
		System.Nullable<Vector2> candidatePos = base.GlobalHintCandidate();

		// Hints point at the first unsolved cylinder, but only once the cylinders are usable and
		// the tip zone is hidden.
		if (candidatePos == null && m_zoneMoveCylindersTip.visible == false)
		{
			foreach(CylinderComponent cylinder in m_cylinders)
			{
				if(cylinder.m_isComplete == false)
				{
					candidatePos = cylinder.ZoneControl.globalPos;
					break;
				}
			}
		}

		return candidatePos;
	}
}
