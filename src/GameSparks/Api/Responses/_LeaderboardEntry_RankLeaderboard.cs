using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class _LeaderboardEntry_RankLeaderboard : GSData
	{
		/// <summary>
		/// One raw entry of the RankLeaderboard lists, read with the GSData getters.
		/// </summary>
		public _LeaderboardEntry_RankLeaderboard (GSData data) : base(data.BaseData){}
	}
}
