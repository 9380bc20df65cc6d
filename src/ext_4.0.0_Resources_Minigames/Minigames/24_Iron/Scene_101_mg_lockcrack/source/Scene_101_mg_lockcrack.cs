/// <summary>
/// Lock-crack scene. On its first win it sets GS_LOCK_CRACKED, slides PassKey down 234 units over
/// 0.3 s after a 1.5 s delay, and calls GoToLevelAt(3, "102_backstreet"). Skipping loads that level
/// directly.
/// </summary>
public class Scene_101_mg_lockcrack : LockCrackScene
{
	public static string GS_LOCK_CRACKED = "101_mg_lockcrack_complete";

	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "101_mg_water_labirint_5";
		PassKey.Show();
	}


	public override void CheckWin()
	{
		base.CheckWin();
		if (IsWin() && !m_isWin)
		{
			m_isWin = true;
			GameState.Set(GS_LOCK_CRACKED, true);

			AddTimer(1.5f, delegate
			{
				PassKey.RunAction(Actions.MoveBy.Create(0.3f, new UnityEngine.Vector3(0, -234, 0)));
			});
			GoToLevelAt(3, "102_backstreet");
		}
	}

	public override void OnSkip()
	{
		base.OnSkip();
		GoToLevel("102_backstreet");
	}

}
