/*
 * Drives one rotating cylinder of a combination lock. A click plays the current state's animation.
 * When that animation ends, the cylinder moves to the next of STATES_COUNT states, shows it and
 * saves it to GameState under the object's name. Start restores saved progress by stepping
 * instantly until the saved state is reached. Every frame, DoUpdate compares the state with
 * m_winState and raises OnComplete or OnLostComplete only when a match begins or ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class CylinderComponent : MonoBehaviourEx
{
	public const int STATES_COUNT = 4;
	public const string GS_PROGRESS_PREF = "108_zoom_lever_cylinder_current_state_";

	[SerializeField] CompositionSequence m_animButton = null;
	[SerializeField] ActiveZone m_zoneControl = null;
	/// <summary>
	/// One sequence per state, indexed by m_currentState; only the current one is meant to be
	/// visible.
	/// </summary>
	[SerializeField] CompositionSequence[] m_anims = new CompositionSequence[STATES_COUNT];
	[SerializeField] List<CompositionSequence> m_accompanyingAnims = new List<CompositionSequence>();

	[SerializeField] public int m_currentState = 0;
	[SerializeField] public int m_winState = 0;
	public bool m_isComplete = false;
	public System.Action<CylinderComponent> OnComplete;
	public System.Action<CylinderComponent> OnLostComplete;

	public void Awake()
	{
		for (int i = 0; i < m_anims.Length; ++i)
		{
			m_anims[i].Stop();
			m_anims[i].Hide();
			m_anims[i].Rewind();
		}
		// Awake leaves state 0 visible, which matches the initial m_currentState.
		m_anims[0].Show();

		m_animButton.Stop();
		m_animButton.Rewind();
	}

	public void Start()
	{
		if (GameState.Has(GS_PROGRESS_PREF + name))
		{
			// The state is saved as a float, so it is read back as a float and then truncated to
			// int.
			int state = (int)(float)GameState.Get(GS_PROGRESS_PREF + name, 0f);

			while (m_currentState != state)
			{
				// These are instant steps with no timer, so the restored state is already in place
				// before the first DoUpdate.
				Change(true);
			}
		}

		m_zoneControl.onMouseClick += resp =>
		{
			Change();
		};
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		CheckCompleteAndRunActions();
	}

	private void CheckCompleteAndRunActions()
	{
		if (m_currentState == m_winState)
		{
			// The flag makes OnComplete and the button rewind fire once per entry into the win
			// state, not on every frame.
			if (m_isComplete == false)
			{
				m_isComplete = true;
				if (OnComplete != null)
					OnComplete(this);
				m_animButton.Rewind(true);
			}
		}
		else
		{
			if (m_isComplete == true)
			{
				m_isComplete = false;
				m_animButton.Rewind(false);
				if (OnLostComplete != null)
					OnLostComplete(this);
			}
		}
	}

	public void Change(bool rewind = false)
	{
		CompositionSequence animCurrent = m_anims[m_currentState];

		if (rewind == true)
		{
			animCurrent.Rewind();
			animCurrent.Hide();
			m_zoneControl.Show();

			UpdateState();
			m_anims[m_currentState].Show();
		}
		else
		{
			// The click zone stays hidden until the timer fires after the animation's duration, so
			// a second click cannot start another step mid-animation.
			m_zoneControl.Hide();

			AddTimer(animCurrent.duration, t =>
			{
				animCurrent.Rewind();
				animCurrent.Hide();
				m_zoneControl.Show();

				UpdateState();
				m_anims[m_currentState].Show();
			}
			);

			foreach (CompositionSequence anim in m_accompanyingAnims)
			{
				anim.Play();
				Root.GetComponent<Scene>().PlaySound("108/39_locking_lever_cylinder");
			}
		}
	}

	private void UpdateState()
	{
		m_currentState++;
		// Wraps around: from state 3 with STATES_COUNT 4, the next state is 0.
		if (m_currentState == STATES_COUNT) m_currentState = 0;

		GameState.Set(GS_PROGRESS_PREF + name, (float)m_currentState);
	}

	public void Disable()
	{
		m_zoneControl.Hide();
	}

	public void Enable()
	{
		m_zoneControl.Show();
	}

	public ActiveZone ZoneControl
	{
		get { return m_zoneControl; }
	}
}
