using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_GetGameByChallengeId : GSTypedRequest<LogEventRequest_GetGameByChallengeId, LogEventResponse>
	{
		
		// Logs the server event "GetGameByChallengeId"; the answer comes back as a LogEventResponse.
		public LogEventRequest_GetGameByChallengeId() : base(".LogEventRequest"){
			request.AddString("eventKey", "GetGameByChallengeId");
		}
		
		public LogEventRequest_GetGameByChallengeId Set_challengeId( string value )
		{
			request.AddString("challengeId", value);
			return this;
		}
	}
}
