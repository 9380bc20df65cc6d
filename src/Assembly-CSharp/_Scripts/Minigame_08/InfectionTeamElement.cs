// InfectionTeamElement.cs
//
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A team piece holding one logo and one collapse animation per team. Only the logos matching
/// CurrentTeam are shown.
/// </summary>
public class InfectionTeamElement : GameElement 
{
	public enum Team
	{
		Player = 1,
		Enemy = -1,
		None = 0,
	}
	[Serializable]
	public class VisualState
	{
		[SerializeField]
		public Team m_team = Team.Player;
		[SerializeField]
		public Sprite m_teamLogo;
		[SerializeField]
		public Sprite m_collapseAnim;

		public VisualState(Team t, Sprite logo, Sprite collapseAnim)
		{
			m_team = t;
			m_teamLogo = logo;
			m_collapseAnim = collapseAnim;
		}
		/// <summary>
		/// Clones both sprites so each copy owns its own display objects. Only the logo keeps the
		/// source name.
		/// </summary>
		public VisualState(VisualState copy)
		{
			m_team = copy.m_team;
			m_teamLogo = copy.m_teamLogo.Clone();
			m_teamLogo.name = copy.m_teamLogo.name;
			m_collapseAnim = copy.m_collapseAnim.Clone();
		}
	}
	[SerializeField]
	private List<VisualState> m_states = new List<VisualState>();
	[SerializeField]
	private Team m_team = Team.Player;

	/// <summary>
	/// Creates a sibling object at the same local position with its own copies of every state.
	/// Collapse animations sit at Vector3.back and start hidden. Setting CurrentTeam last makes
	/// only the matching logo visible.
	/// </summary>
	public InfectionTeamElement Clone()
	{
		GameObject obj = new GameObject (name);
		obj.transform.parent = transform.parent;
		obj.transform.localPosition = transform.localPosition;
		InfectionTeamElement element = obj.AddComponent<InfectionTeamElement> ();
		element.m_states = new List<VisualState> ();
		foreach(var state in m_states)
		{
			VisualState copyState = new VisualState(state);
			copyState.m_teamLogo.transform.parent = obj.transform;
			copyState.m_teamLogo.transform.localPosition = state.m_teamLogo.transform.localPosition;
			copyState.m_collapseAnim.transform.parent = obj.transform;
			copyState.m_collapseAnim.transform.localPosition = Vector3.back;
			copyState.m_collapseAnim.visible = false; // not visible by default
			element.m_states.Add(copyState);
		}
		element.CurrentTeam = m_team;
		return element;
	}

	/// <summary>
	/// Plays the collapse animation of every team other than the current one. When any of them
	/// finishes, all collapse animations are hidden.
	/// </summary>
	public void AnimateInfection()
	{
		foreach(var state in m_states)
		{
			if(state.m_team != CurrentTeam)
			{
				state.m_collapseAnim.Show();
				state.m_collapseAnim.PlayAnimation(ChangeType.StartToEnd).onFinish = delegate() {
					foreach(var state1 in m_states)
					{
						state1.m_collapseAnim.Hide();
					}
				};
			}
		}
	}

	public Team CurrentTeam
	{
		get
		{
			return m_team;
		}
		// Shows the logos whose team equals the new value and hides all others.
		set
		{
			m_team = value;
			foreach(var state in m_states)
			{
				if(state.m_team != m_team)
				{
					state.m_teamLogo.Hide();
					continue;
				}
				else
				{
					state.m_teamLogo.Show();
				}
			}
		}
	}

	public override bool visible {
		get {
			return base.visible;
		}
		// Showing reapplies CurrentTeam so that only the matching logo returns, instead of all
		// logos. Hiding first hides every logo.
		set {
			if(value)
			{
				CurrentTeam = m_team;
			}
			else
			{
				foreach(var state in m_states)
				{
					state.m_teamLogo.Hide();
				}
			}
			base.visible = value;
		}
	}

	public virtual void Start()
	{
	}
	
}
