/// <summary>
/// Lock-cracking scene that, after the base win check, marks itself complete in GameState once and
/// closes. On start it sets the input blocker's z to the scene's z plus 2. On leaving it disables
/// the return button unless game-info collection is on.
/// </summary>
public class Scene_30_mg_lock : LockCrackScene
{
	public override void Start()
	{
		base.Start();
		m_inputBlocker.transform.position = new UnityEngine.Vector3(m_inputBlocker.transform.position.x, m_inputBlocker.transform.position.y, z + 2);
	}

	public override void CheckWin()
	{
		base.CheckWin();

		if (IsWin() && !m_isWin)
		{
			m_isWin = true;
			GameState.Set(name + SUFIX_COMPLETE, true);
			Close(CloseZone);
		}
	}

	public override void OnLeave()
	{
		base.OnLeave();
		if (!GlobalHint.NeedCollectGameInfo)
		{
			IngamePanel.instance.returnButton.Disable();
		}
	}
}
