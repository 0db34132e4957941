// Stand-in for the GameSparks SDK's response classes (GameSparks.Api.Responses) that the game's
// requests get back: each wraps the answer's data, with the members the game reads.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class LogEventResponse : GSTypedResponse
	{
		public LogEventResponse(GSData data) : base(data) { }
	}

	/// <summary>
	/// This class and AuthenticationResponse expose only the base members here, unlike the SDK's
	/// versions, which also read the player's AuthToken, DisplayName, NewPlayer and UserId from the
	/// answer.
	/// </summary>
	public class RegistrationResponse : GSTypedResponse
	{
		public RegistrationResponse(GSData data) : base(data) { }
	}

	public class AuthenticationResponse : GSTypedResponse
	{
		public AuthenticationResponse(GSData data) : base(data) { }
	}

	public class ChangeUserDetailsResponse : GSTypedResponse
	{
		public ChangeUserDetailsResponse(GSData data) : base(data) { }
	}

	public class SocialDisconnectResponse : GSTypedResponse
	{
		public SocialDisconnectResponse(GSData data) : base(data) { }
	}

	public class PushRegistrationResponse : GSTypedResponse
	{
		public PushRegistrationResponse(GSData data) : base(data) { }

		public string RegistrationId { get { return response.GetString("registrationId"); } }
	}

	// The entries come back keyed by leaderboard short code ("RankLeaderboard": {...}).
	public class GetLeaderboardEntriesResponse : GSTypedResponse
	{
		public GetLeaderboardEntriesResponse(GSData data) : base(data) { }
	}

	public class AcceptChallengeResponse : GSTypedResponse
	{
		public AcceptChallengeResponse(GSData data) : base(data) { }
	}

	public class DeclineChallengeResponse : GSTypedResponse
	{
		public DeclineChallengeResponse(GSData data) : base(data) { }
	}

	public class GetChallengeResponse : GSTypedResponse
	{
		public GetChallengeResponse(GSData data) : base(data) { }

		// "challenge": {"challenged": [{"id":..., "name":...}], ...}
		public _Challenge Challenge
		{
			get { GSData c = response.GetGSData("challenge"); return c == null ? null : new _Challenge(c); }
		}

		public class _Challenge : GSData
		{
			public _Challenge(GSData data) : base(data.BaseData) { }

			public GSEnumerable<_PlayerDetail> Challenged
			{
				get { return new GSEnumerable<_PlayerDetail>(GetObjectList("challenged"), (data) => new _PlayerDetail(data)); }
			}

			public class _PlayerDetail : GSData
			{
				public _PlayerDetail(GSData data) : base(data.BaseData) { }

				public string Name { get { return GetString("name"); } }
			}
		}
	}

	// Base of the game's generated AroundMeLeaderboardResponse_RankLeaderboard.
	public class AroundMeLeaderboardResponse : GSTypedResponse
	{
		public AroundMeLeaderboardResponse(GSData data) : base(data) { }
	}
}
