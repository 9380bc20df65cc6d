// InfectionField.cs
//
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Grid minigame in which teams take turns putting pieces into empty cells. A piece is copied into
/// a cell that its own cell reports through HaveBesideAs, or moved into a cell found through
/// HaveCommonBesideWith. After either step the target cell's InfectBesides runs. Play ends when the
/// team on turn has no legal step, and the team holding the most cells decides win or loss.
/// </summary>
public class InfectionField : GameContainer
{
	[SerializeField]
	private int m_width = 2;
	[SerializeField]
	private int m_height = 2;
	[SerializeField]
	private Vector2 m_cellShift = new Vector2(107f, -105f);
	[SerializeField]
	private Vector2 m_cellSize = new Vector2(107f, 105f);
	[SerializeField]
	private List<Sprite> m_cellStates = new List<Sprite>();
	[SerializeField]
	private InfectionTeamElement.Team m_playerTeam = InfectionTeamElement.Team.Player;
	[SerializeField]
	private List<InfectionTeamElement.Team> m_teams = new List<InfectionTeamElement.Team>();
	/// <summary>
	/// Team whose turn it is. Mouse clicks are ignored unless this is Player, and DoUpdate lets the
	/// AI step for any other team.
	/// </summary>
	private InfectionTeamElement.Team m_currentPlayer = InfectionTeamElement.Team.Player;
	[SerializeField]
	private InfectionTeamElement m_elementSource;

	private InfectionCell[][] m_field;
	/// <summary>
	/// Source cell of the pending step. The AI also sets it briefly, because MoveElement empties
	/// m_selected rather than the moved element's own cell.
	/// </summary>
	private InfectionCell m_selected;
	[SerializeField]
	private float m_maxTimeToSwitchStep = 1f;
	/// <summary>
	/// Countdown restarted on each turn switch. A non-Player team acts only once it reaches zero,
	/// so there is a pause of m_maxTimeToSwitchStep between steps. The step animation takes half
	/// that time, so its infection finishes before the next AI step.
	/// </summary>
	private float m_timeToSwitchStep;
	public enum AI
	{
		Easy,
		Medium,
		Hard,
	}
	[SerializeField]
	private AI m_ai;

	[SerializeField]
	private string m_clicForItemSound = string.Empty;
	[SerializeField]
	private string m_moveItemSound = string.Empty;
	[SerializeField]
	private string m_reproductionItem = string.Empty;
	/// <summary>
	/// The order matters: InitBesides and Reset need the cells that Build creates, and click
	/// handlers are attached only once the grid is populated.
	/// </summary>
	public virtual void Start()
	{
		Build ();
		InitBesides ();
		Reset ();
		EnableField ();
	}

	private void EnableField()
	{
		for(int i = 0; i < m_width; ++i)
		{
			for(int j = 0; j < m_height; ++j)
			{
				// Two-click input: the first click selects one of the player's pieces, the second
				// names the target cell.
				m_field[i][j].onMouseClick += (InfectionCell cell) =>
				{
					// The click sound plays on every click, even outside the player's turn.
					Root.GetComponent<Scene>().PlaySound(m_clicForItemSound);
				
					if(m_currentPlayer != InfectionTeamElement.Team.Player)
					{
						return;
					}
				
					if(m_selected == null) // Select
					{
						if(cell.Element != null && cell.Element.CurrentTeam == InfectionTeamElement.Team.Player)
						{
							m_selected = cell; // Try Select
						}
					}
					else
					{
						// Clicking the selected cell, an occupied cell or an unreachable cell only
						// clears the selection. Clicking another own piece also deselects instead
						// of reselecting.
						if(cell != m_selected && cell.Element == null) // Making Step
						{
							// Copy is checked before move, so a cell that qualifies for both
							// receives a copy.
							if(m_selected.HaveBesideAs(cell))
							{
								CopyElement(m_selected.Element, cell); // Copy Step
							}
							else if(m_selected.HaveCommonBesideWith(cell))
							{
								MoveElement(m_selected.Element, cell); // Move Step
							}
						}
						m_selected = null; // Deselect
					}
				};
			}
		}
	}

	/// <summary>
	/// m_field is indexed [column][row], with column in 0..m_width-1 and row in 0..m_height-1.
	/// </summary>
	protected void Build()
	{
		// build from left to right
		m_field = new InfectionCell[m_width][];
		for(int i = 0; i < m_width; ++i)
		{
			m_field[i] = new InfectionCell[m_height];
			for(int j = 0; j < m_height; ++j)
			{
				// create cell
				m_field[i][j] = InfectionCell.Create(i, j, m_cellShift, m_cellSize, transform);

				// assign visual part for it
				GameObject vp = new GameObject("visual_part");
				vp.transform.parent = m_field[i][j].transform;
				vp.transform.localPosition = Vector3.zero;
				InfectionCellVisualPart cellVp = vp.AddComponent<InfectionCellVisualPart>();
				List<Sprite> sprites = new List<Sprite>();
				foreach(Sprite sourceSprite in m_cellStates)
				{
					Sprite sprite = sourceSprite.Clone();
					sprite.name = sourceSprite.name;
					sprite.transform.parent = vp.transform;
					sprite.transform.localPosition = Vector3.zero;
					sprites.Add(sprite);
				}

				cellVp.Reinit(sprites);
				cellVp.State = 0;
				m_field[i][j].AddVisualPart(cellVp);
			}
		}
	}

	/// <summary>
	/// Links each cell to every other cell within one column and one row, which is the
	/// 8-neighbourhood. In a 3x3 grid, corner [0][0] gets 3 besides ([0][1], [1][0], [1][1]) and
	/// the centre gets 8. The inequality test keeps a cell out of its own list.
	/// </summary>
	private void InitBesides()
	{
		for(int i = 0; i < m_width; ++i)
		{
			for(int j = 0; j < m_height; ++j)
			{
				for(int k = 0; k < m_width; ++k)
				{
					for(int m = 0; m < m_height; ++m)
					{
						if(Mathf.Abs(i - k) <= 1 && Mathf.Abs(j - m) <= 1 && m_field[i][j] != m_field[k][m])
						{
							m_field[i][j].AddBeside(m_field[k][m]);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Outlines the field area in the editor. With the default 2x2 grid and shift (107, -105), the
	/// rectangle spans 214 units right and 210 units down from the transform.
	/// </summary>
	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawLine(transform.position, new Vector3(transform.position.x + m_width * m_cellShift.x, transform.position.y, transform.position.z));
		Gizmos.DrawLine(new Vector3(transform.position.x + m_width * m_cellShift.x, transform.position.y, transform.position.z), new Vector3(transform.position.x + m_width * m_cellShift.x, transform.position.y + m_height * m_cellShift.y, transform.position.z));
		Gizmos.DrawLine(new Vector3(transform.position.x + m_width * m_cellShift.x, transform.position.y + m_height * m_cellShift.y, transform.position.z), new Vector3(transform.position.x, transform.position.y + m_height * m_cellShift.y, transform.position.z));
		Gizmos.DrawLine(new Vector3(transform.position.x, transform.position.y + m_height * m_cellShift.y, transform.position.z), transform.position);
	}
	
	/// <summary>
	/// Needs m_field from Build. Clearing m_finished lets TryToFinishField fire again for the new
	/// game.
	/// </summary>
	public void Reset() 
	{
		m_finished = false;
		m_selected = null;
		m_timeToSwitchStep = m_maxTimeToSwitchStep;

		for(int i = 0; i < m_width; ++i)
		{
			for(int j = 0; j < m_height; ++j)
			{
				m_field[i][j].Clear();
			}
		}

		// One Player piece starts in corner [0][0] and one Enemy piece in the opposite corner.
		// Local z -5 keeps the pieces in front of the cell sprites.
		m_field [0] [0].Element = m_elementSource.Clone ();
		m_field [0] [0].Element.CurrentTeam = InfectionTeamElement.Team.Player;
		m_field [0] [0].Element.transform.parent = m_field [0] [0].transform;
		m_field [0] [0].Element.transform.localPosition = new Vector3 () {z = -5};
		m_field [m_width - 1] [m_height - 1].Element = m_elementSource.Clone ();
		m_field [m_width - 1] [m_height - 1].Element.CurrentTeam = InfectionTeamElement.Team.Enemy;
		m_field [m_width - 1] [m_height - 1].Element.transform.parent = m_field [m_width - 1] [m_height - 1].transform;
		m_field [m_width - 1] [m_height - 1].Element.transform.localPosition = new Vector3 () {z = -5};

		m_currentPlayer = m_playerTeam;
	}

	/// <summary>
	/// Runs Reset after the given delay through the container's timer.
	/// </summary>
	public void ResetAt(float time)
	{
		AddTimer(time, (t) => 
		    {
				Reset();
			}
		);
	}

	/// <summary>
	/// The source piece stays and a clone fills the target. With animation, the clone slides to the
	/// cell origin over half the step time and then infects neighbours. Without animation, both
	/// happen at once. SwitchPlayer runs immediately, not after the animation.
	/// </summary>
	public void CopyElement(InfectionTeamElement element, InfectionCell to, bool withAnim = true)
	{
		Root.GetComponent<Scene>().PlaySound(m_reproductionItem);

		InfectionTeamElement newElement = element.Clone();
		to.Element = newElement;
		if(withAnim)
		    newElement.RunAction(Actions.Sequence.Create(Actions.LocalMoveTo.Create(m_maxTimeToSwitchStep / 2f, new Vector3() {z = -5}), Actions.CallFunc.Create(to.InfectBesides)));
		else
		{
			newElement.transform.localPosition = new Vector3() {z = -5};
			to.InfectBesides();
		}
		SwitchPlayer();
	}

	/// <summary>
	/// Empties m_selected rather than the element's own cell, so callers must set m_selected to the
	/// source cell first.
	/// </summary>
	public void MoveElement(InfectionTeamElement element, InfectionCell to, bool withAnim = true)
	{
		Root.GetComponent<Scene>().PlaySound(m_moveItemSound);

		m_selected.Element = null;
		to.Element = element;
		if(withAnim)
		   to.Element.RunAction(Actions.Sequence.Create(Actions.LocalMoveTo.Create(m_maxTimeToSwitchStep / 2f, new Vector3() {z = -5}), Actions.CallFunc.Create(to.InfectBesides)));
		else
		{
			to.Element.transform.localPosition = new Vector3() {z = -5};
			to.InfectBesides();
		}
		SwitchPlayer();
	}

	/// <summary>
	/// Example with teams [Player, Enemy]: from Enemy the index is 1, which equals Count-1, so the
	/// turn wraps to Player. Switching to None does not restart the timer, so an elapsed timer
	/// passes such a turn on the next update.
	/// </summary>
	public void SwitchPlayer()
	{
		int index = m_teams.IndexOf(m_currentPlayer);
		if(index == m_teams.Count - 1)
		{
			m_currentPlayer = m_teams[0];
		}
		else
		{
			m_currentPlayer = m_teams[index + 1];
		}

		if(m_currentPlayer != InfectionTeamElement.Team.None)
		{
			m_timeToSwitchStep = m_maxTimeToSwitchStep;
		}
	}

	/// <summary>
	/// Only non-Player teams are timed. The player may take as long as they want. The end-of-game
	/// check runs every frame.
	/// </summary>
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate (timeDelta);

		UpdateFieldVisualization ();

		if(m_timeToSwitchStep <= 0f)
		{
			m_timeToSwitchStep = 0f;
			if(m_currentPlayer != InfectionTeamElement.Team.Player)
			{
				EnemyStep();
			}
		}
		else
		{
			m_timeToSwitchStep -= timeDelta;
		}

		TryToFinishField ();
	}

	/// <summary>
	/// While the player has a piece selected, empty cells reachable from it are highlighted; every
	/// other case resets cells to state 0.
	/// </summary>
	private void UpdateFieldVisualization()
	{
		if(visible)
		{
			for(int i = 0; i < m_width; ++i)
			{
				for(int j = 0; j < m_height; ++j)
				{
					if(m_selected != null && m_field[i][j].Element == null && m_currentPlayer == InfectionTeamElement.Team.Player)
					{
						if(m_field[i][j].HaveBesideAs(m_selected))
						{
							m_field[i][j].VisualPart.State = 1;
						}
						else if(m_field[i][j].HaveCommonBesideWith(m_selected))
						{
							m_field[i][j].VisualPart.State = 2;
						}
					}
					else
					{
						m_field[i][j].VisualPart.State = 0;
					}
				}
			}
		}
	}

	/// <summary>
	/// A team with no legal step passes its turn.
	/// </summary>
	private void EnemyStep()
	{
		if(CanMakeStep(GetTeamCells( m_currentPlayer)))
		{
			switch(m_ai)
			{
			case AI.Easy:
				EasyStep(GetTeamCells(m_currentPlayer));
				break;
			case AI.Medium:
				MediumStep(GetTeamCells(m_currentPlayer));
				break;
			default:
				EasyStep(GetTeamCells(m_currentPlayer));
				break;
			}
		}
		else
		{
			SwitchPlayer();
		}
	}

	/// <summary>
	/// Scans columns left to right and rows top-down in index order. The first empty cell reachable
	/// from any team cell is taken, with copy tried before move for each team cell.
	/// </summary>
	private void EasyStep(List<InfectionCell> teamList)
	{
		for(int i = 0; i < m_width; ++i)
		{
			for(int j = 0; j < m_height; ++j)
			{
				if(m_field[i][j].Empty)
				{
					foreach(InfectionCell cell in teamList)
					{
						if(cell.HaveBesideAs(m_field[i][j]))
						{
							m_selected = cell;
							CopyElement(m_selected.Element, m_field[i][j]);
							m_selected = null;
							return;
						}
						else if(cell.HaveCommonBesideWith(m_field[i][j]))
						{
							m_selected = cell;
							MoveElement(m_selected.Element, m_field[i][j]);
							m_selected = null;
							return;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Scores each empty cell by how many neighbouring pieces belong to other teams, then searches
	/// scores from 8 down to 0. A copy is accepted at any score. A move is accepted only when the
	/// score is above 0 and the team already holds at least 5 cells. Otherwise the move target is
	/// kept in oneStepCell as a fallback and the search goes on. Example: with 3 team cells, a
	/// score-2 cell reachable only by move is kept as the fallback. A score-1 cell reachable by
	/// copy then wins.
	/// </summary>
	private void MediumStep(List<InfectionCell> teamList)
	{
		InfectionCell empathyCell = null;
		InfectionCell oneStepCell = null;
		InfectionCell selectedCell = null;
		int minEmpathy = 5;
		bool cloneStep = false;
		// Count opposing neighbours of each empty cell
		Dictionary<InfectionCell, int> empathyDictionary = new Dictionary<InfectionCell, int>(); 
		for(int i = 0; i < m_width; ++i)
		{
			for(int j = 0; j < m_height; ++j)
			{
				if(m_field[i][j].Empty)
				{
					int currentEmpathy = 0;
					foreach(InfectionCell besideCell in m_field[i][j].Besides)
					{
						if(besideCell.Element != null && besideCell.Element.CurrentTeam != m_currentPlayer)
						{
							++currentEmpathy;
						}
					}
					empathyDictionary.Add(m_field[i][j], currentEmpathy);
				}
			}
		}
		for(int cemp = 8; cemp >= 0 && empathyCell == null; --cemp)
		{// check cells with max reproduction chance
			if(empathyDictionary.ContainsValue(cemp))
			{
				IDictionaryEnumerator iterator = empathyDictionary.GetEnumerator();
				// The break only leaves the team loop, so a fallback find (which leaves
				// empathyCell null) lets scanning continue with later entries and lower scores.
				while(iterator.MoveNext() && empathyCell == null)
				{
					if((int)iterator.Value == cemp)
					{
						foreach(InfectionCell cell in teamList)
						{// try to find a team cell that can reach the current one
							if(cell.HaveBesideAs((InfectionCell)iterator.Key))
							{
								empathyCell = (InfectionCell)iterator.Key;
								selectedCell = cell;
								cloneStep = true;
								break;
							}
							else if(cell.HaveCommonBesideWith((InfectionCell)iterator.Key))
							{
								if(cemp > 0 && minEmpathy <= teamList.Count)
								{
									empathyCell = (InfectionCell)iterator.Key;
									selectedCell = cell;
									cloneStep = false;
									break;
								}
								else
								{
									oneStepCell = (InfectionCell)iterator.Key;
									selectedCell = cell;
									cloneStep = false;
									break;
								}
							}
						}
					}
				}
			}
		}
		// When the fallback is used, selectedCell still matches the last oneStepCell found, since
		// both are assigned together.
		if(empathyCell == null)
		{
			empathyCell = oneStepCell;
		}
		if(empathyCell != null)
		{
			if(cloneStep)
			{
				 m_selected = selectedCell;
				 CopyElement(m_selected.Element, empathyCell);
			}
			else
			{
				m_selected = selectedCell;
				MoveElement(m_selected.Element, empathyCell);
			}
			m_selected = null;
		}
		else
		{
			SwitchPlayer();
		}
	}

	/// <summary>
	/// Builds a new list on each call, which holds cells whose piece belongs to the team.
	/// </summary>
	private List<InfectionCell> GetTeamCells(InfectionTeamElement.Team team)
	{
		List<InfectionCell> temp = new List<InfectionCell>();
		for(int i = 0; i < m_width; ++i)
		{
			for(int j = 0; j < m_height; ++j)
			{
				if(m_field[i][j].Element != null && m_field[i][j].Element.CurrentTeam == team)
				{
					temp.Add(m_field[i][j]);
				}
			}
		}
		return temp;
	}

	/// <summary>
	/// An empty team list returns false, so a team with no pieces cannot step.
	/// </summary>
	private bool CanMakeStep(List<InfectionCell> teamList)
	{
		for(int i = 0; i < m_width; ++i)
		{
			for(int j = 0; j < m_height; ++j)
			{
				if(m_field[i][j].Empty)
				{
					foreach(InfectionCell cell in teamList)
					{
						if(cell.HaveBesideAs(m_field[i][j]) || cell.HaveCommonBesideWith(m_field[i][j]))
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Team with the most cells. A count that ties the current maximum returns None at once,
	/// without checking later teams. If no team has any cell, the result is None.
	/// </summary>
	public InfectionTeamElement.Team DominantTeam
	{
		get
		{
			int maxQty = 0;
			InfectionTeamElement.Team maxTeam = InfectionTeamElement.Team.None;
			foreach(var team in m_teams)
			{
				if(GetTeamCells(team).Count > maxQty)
				{
					maxQty = GetTeamCells(team).Count;
					maxTeam = team;
				}
				else if(GetTeamCells(team).Count == maxQty && maxQty != 0)
				{
					maxTeam = InfectionTeamElement.Team.None;
					break;
				}
			}
			return maxTeam;
		}
	}

	private Action<InfectionField> m_onWin;
	private Action<InfectionField> m_onLoose;
	public Action<InfectionField> OnWin
	{
		get
		{
			return m_onWin;
		}
		set
		{
			m_onWin = value;
		}
	}

	public Action<InfectionField> OnLoose
	{
		get
		{
			return m_onLoose;
		}
		set
		{
			m_onLoose = value;
		}
	}
	
	private bool m_finished = false;
	private Action<InfectionField> m_onFinish;
	public Action<InfectionField> OnFinish
	{
		get
		{
			return m_onFinish;
		}
		set
		{
			m_onFinish = value;
		}
	}
	/// <summary>
	/// Fires once per game: it locks every cell, raises OnFinish, then raises OnWin only if the
	/// player team dominates. A tie (None) raises OnLoose.
	/// </summary>
	public void TryToFinishField()
	{
		if(!m_finished && m_currentPlayer != InfectionTeamElement.Team.None && !CanMakeStep(GetTeamCells(m_currentPlayer)))
		{
			m_finished = true;
			for(int i = 0; i < m_width; ++i)
			{
				for(int j = 0; j < m_height; ++j)
				{
					m_field[i][j].Locked = true;
				}
			}
			if(m_onFinish != null)
			{
				m_onFinish(this);
			}
			if(DominantTeam == m_playerTeam)
			{
				if(m_onWin != null)
				{
					m_onWin(this);
				}
			}
			else
			{
				if(m_onLoose != null)
				{
					m_onLoose(this);
				}
			}
		}
	}

	private bool m_visible = true;
	/// <summary>
	/// Showing touches only child GameElements without a Sprite component, so the cell state
	/// sprites keep their own visibility. Hiding goes through the base implementation.
	/// </summary>
	public override bool visible
	{
		get
		{
			return m_visible;
		}
		set
		{
			if(value)
			{
				foreach(GameElement elem in this.GetObjects<GameElement>(true))
				{
					if(elem.GetComponent<Sprite>() == null)
						elem.visible = value;
				}
			}
				else
			{
				base.visible = value;
			}
			m_visible = value;
		}
	}
}
