using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_GetCompletedGames : GSTypedRequest<LogEventRequest_GetCompletedGames, LogEventResponse>
	{
		
		// Logs the server event "GetCompletedGames"; the answer comes back as a LogEventResponse.
		public LogEventRequest_GetCompletedGames() : base(".LogEventRequest"){
			request.AddString("eventKey", "GetCompletedGames");
		}
	}
}
