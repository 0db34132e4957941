using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_SetNewRankedPlayer : GSTypedRequest<LogEventRequest_SetNewRankedPlayer, LogEventResponse>
	{
		
		// Logs the server event "SetNewRankedPlayer"; the answer comes back as a LogEventResponse.
		public LogEventRequest_SetNewRankedPlayer() : base(".LogEventRequest"){
			request.AddString("eventKey", "SetNewRankedPlayer");
		}
	}
}
