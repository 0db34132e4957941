/*
 * Exposes the "data", "first" and "last" object lists of an around-me leaderboard response as
 * sequences of _LeaderboardEntry_RankLeaderboard, wrapping each list object through a conversion
 * lambda.
 */
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class AroundMeLeaderboardResponse_RankLeaderboard : AroundMeLeaderboardResponse
	{
		public AroundMeLeaderboardResponse_RankLeaderboard (GSData data) : base(data){}
		/// <summary>
		/// Each get builds a new GSEnumerable over the current list, so repeated reads do not share
		/// one instance.
		/// </summary>
		public GSEnumerable<_LeaderboardEntry_RankLeaderboard> Data_RankLeaderboard{
			get{return new GSEnumerable<_LeaderboardEntry_RankLeaderboard>(response.GetObjectList("data"), (data) => {return new _LeaderboardEntry_RankLeaderboard(data);});}
		}
		public GSEnumerable<_LeaderboardEntry_RankLeaderboard> First_RankLeaderboard{
			get{return new GSEnumerable<_LeaderboardEntry_RankLeaderboard>(response.GetObjectList("first"), (data) => {return new _LeaderboardEntry_RankLeaderboard(data);});}
		}
		public GSEnumerable<_LeaderboardEntry_RankLeaderboard> Last_RankLeaderboard{
			get{return new GSEnumerable<_LeaderboardEntry_RankLeaderboard>(response.GetObjectList("last"), (data) => {return new _LeaderboardEntry_RankLeaderboard(data);});}
		}
	}
}
