/// <summary>
/// Serializable wrapper holding a single leaderboard entry under the RankLeaderboard field.
/// </summary>
[System.Serializable]
public struct LeaderBoardEntry
{
	public LeaderBoardEntryData RankLeaderboard;
}
