/// <summary>
/// Defines scope of leaderboard data.
/// </summary>
public enum LeaderboardScope : int
{
	/// <summary>
	/// GlobalAllTime is pinned to zero; later members count up from it.
	/// </summary>
	GlobalAllTime = 0,
	GlobalWeek,
	GlobalDay,
	FriendsAllTime,
}
