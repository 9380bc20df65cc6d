/*
 * Base for the three floodgate minigames. All locks start closed. Each click flips a lock group,
 * plays a sound and checks whether every lock is open, which completes the game. OnWin hides the
 * locks and either plays the opening animation or, when Start finds the saved completion flag,
 * sets it in place without playing. Subclasses build their lever step on OpenLever and the Lever
 * container, and they return to 108_floodgate.
 */
using UnityEngine;

public class scene_108_mg_gate : MinigameScene
{
	[SerializeField] private ActiveZone[] m_lock = null;
	[SerializeField] private Button m_reset = null;
	[SerializeField] private CompositionSequence m_animOpening = null;
	[SerializeField] private CompositionSequence m_animLever = null;
	[SerializeField] GameContainer m_containerLever = null;


	//-----------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();

		// Awake hides only the open handles; closed handles keep their scene setup.
		StartLock();

		m_animOpening.Stop();
		m_animLever.Stop();


		m_returnLocationID = "108_floodgate";
	}

	//-----------------------------------------------------------------------
	public override void Start()
	{
		base.Start();

		UpdateMusicAtmosplere();

		ClickLock();

		m_reset.onMouseClick += r => { Reset(); };

		// A stored completion restores the end state without animation.
		if (GameState.Has(this.name + SUFIX_COMPLETE))
		{
			OnWin(true);
		}
	}

	/*-----------------------------------------------------------------------
	зактывает все замки*/
	private void StartLock()
	{
		foreach (ActiveZone zone in m_lock)
		{
			zone.GetComponent<mg_108_lock>().HideOpenHandle();
			zone.GetComponent<mg_108_lock>().IsOpen = false;
		}
	}

	/*-----------------------------------------------------------------------
	описывает функцию при клике на лок*/
	private void ClickLock()
	{
		foreach (ActiveZone zone in m_lock)
		{
			// The clicked zone is taken from the callback argument rather than from the loop
			// variable.
			zone.onMouseClick += (r) =>
			{
				(r as ActiveZone).GetComponent<mg_108_lock>().ChangeOnClick(
				() =>
				{
					PlaySound(m_sounds["change_lock"], false);

					if (IsWin())
						OnComplete();
				});
			};
		}
	}

	//-----------------------------------------------------------------------
	private bool IsWin()
	{
		foreach (ActiveZone zone in m_lock)
		{
			if (zone.GetComponent<mg_108_lock>().IsOpen == false)
				return false;
		}

		return true;
	}

	//-----------------------------------------------------------------------
	protected virtual void OnWin(bool rewindAnimation = false)
	{
		foreach (var zone in m_lock)
			zone.Hide();

		if (rewindAnimation)
		{
			m_animOpening.Rewind(reverse: true);
			AllLockOpen();
		}
		else
		{
			// Input is blocked while the opening animation plays.
			m_inputBlocker.Show();
			PlayAnimWithSound(m_animOpening, m_sounds["opening"], false)
				.onFinish += (anim) =>
				{
					m_inputBlocker.Hide();
				};
		}

		m_reset.Disable();
	}


	//-----------------------------------------------------------------------
	private void Reset()
	{
		// Returns every lock to closed, showing the handle and its shadow again.
		foreach (ActiveZone zone in m_lock)
		{
			zone.GetComponent<mg_108_lock>().HideOpenHandle();
			zone.GetComponent<mg_108_lock>().ShowHandle();
			zone.GetComponent<mg_108_lock>().IsOpen = false;
		}
	}

	protected CompositionSequence OpenLever(bool rewind = false)
	{
		// Returns the lever sequence so callers can attach onFinish; on the rewind path the
		// returned sequence is not playing.
		if (rewind == false)
		{
			m_inputBlocker.Show();
			PlayAnimWithSound(m_animLever, m_sounds["lever"], false)
			.onFinish += (anim) =>
			{
				m_inputBlocker.Hide();
			};
		}
		else
		{
			m_animLever.Rewind(reverse: true);
		}

		return m_animLever;
	}

	protected GameContainer Lever
	{
		get { return m_containerLever; }
	}

	public override void OnSkip()
	{
		base.OnSkip();
		AllLockOpen();
	}

	private void AllLockOpen()
	{
		foreach (ActiveZone zone in m_lock)
		{
			// Forcing IsOpen to false first makes Change always end open, whatever each lock's
			// previous state was.
			zone.GetComponent<mg_108_lock>().IsOpen = false;
			zone.GetComponent<mg_108_lock>().Change();
		}
	}
}
