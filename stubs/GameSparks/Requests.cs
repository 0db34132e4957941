// Stand-in for the GameSparks SDK's request classes (GameSparks.Api.Requests) that the game sends:
// each setter writes one field of the request data that GSServer.Handler receives.
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
	{
		public LogEventRequest() : base(".LogEventRequest") { }

		public LogEventRequest SetEventKey(string eventKey) { request.AddString("eventKey", eventKey); return this; }

		// Event attributes are fields of the request itself.
		public LogEventRequest SetEventAttribute(string name, string value) { request.AddString(name, value); return this; }
	}

	public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
	{
		public RegistrationRequest() : base(".RegistrationRequest") { }

		public RegistrationRequest SetDisplayName(string displayName) { request.AddString("displayName", displayName); return this; }
		public RegistrationRequest SetUserName(string userName) { request.AddString("userName", userName); return this; }
		public RegistrationRequest SetPassword(string password) { request.AddString("password", password); return this; }
	}

	public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
	{
		public AuthenticationRequest() : base(".AuthenticationRequest") { }

		public AuthenticationRequest SetUserName(string userName) { request.AddString("userName", userName); return this; }
		public AuthenticationRequest SetPassword(string password) { request.AddString("password", password); return this; }
	}

	public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
	{
		public ChangeUserDetailsRequest() : base(".ChangeUserDetailsRequest") { }

		public ChangeUserDetailsRequest SetNewPassword(string newPassword) { request.AddString("newPassword", newPassword); return this; }
		public ChangeUserDetailsRequest SetOldPassword(string oldPassword) { request.AddString("oldPassword", oldPassword); return this; }
	}

	public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
	{
		public FacebookConnectRequest() : base(".FacebookConnectRequest") { }

		public FacebookConnectRequest SetAccessToken(string accessToken) { request.AddString("accessToken", accessToken); return this; }
		public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool doNotLink) { request.AddBoolean("doNotLinkToCurrentPlayer", doNotLink); return this; }
		public FacebookConnectRequest SetErrorOnSwitch(bool errorOnSwitch) { request.AddBoolean("errorOnSwitch", errorOnSwitch); return this; }
	}

	public class SocialDisconnectRequest : GSTypedRequest<SocialDisconnectRequest, SocialDisconnectResponse>
	{
		public SocialDisconnectRequest() : base(".SocialDisconnectRequest") { }

		public SocialDisconnectRequest SetSystemId(string systemId) { request.AddString("systemId", systemId); return this; }
	}

	public class PushRegistrationRequest : GSTypedRequest<PushRegistrationRequest, PushRegistrationResponse>
	{
		public PushRegistrationRequest() : base(".PushRegistrationRequest") { }

		public PushRegistrationRequest SetDeviceOS(string deviceOS) { request.AddString("deviceOS", deviceOS); return this; }
		public PushRegistrationRequest SetPushId(string pushId) { request.AddString("pushId", pushId); return this; }
	}

	public class GetLeaderboardEntriesRequest : GSTypedRequest<GetLeaderboardEntriesRequest, GetLeaderboardEntriesResponse>
	{
		public GetLeaderboardEntriesRequest() : base(".GetLeaderboardEntriesRequest") { }

		public GetLeaderboardEntriesRequest SetLeaderboards(List<string> leaderboards) { request.AddStringList("leaderboards", leaderboards); return this; }
	}

	public class AcceptChallengeRequest : GSTypedRequest<AcceptChallengeRequest, AcceptChallengeResponse>
	{
		public AcceptChallengeRequest() : base(".AcceptChallengeRequest") { }

		public AcceptChallengeRequest SetChallengeInstanceId(string challengeInstanceId) { request.AddString("challengeInstanceId", challengeInstanceId); return this; }
	}

	public class DeclineChallengeRequest : GSTypedRequest<DeclineChallengeRequest, DeclineChallengeResponse>
	{
		public DeclineChallengeRequest() : base(".DeclineChallengeRequest") { }

		public DeclineChallengeRequest SetChallengeInstanceId(string challengeInstanceId) { request.AddString("challengeInstanceId", challengeInstanceId); return this; }
	}

	public class GetChallengeRequest : GSTypedRequest<GetChallengeRequest, GetChallengeResponse>
	{
		public GetChallengeRequest() : base(".GetChallengeRequest") { }

		public GetChallengeRequest SetChallengeInstanceId(string challengeInstanceId) { request.AddString("challengeInstanceId", challengeInstanceId); return this; }
	}
}
