using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_GetPlayerRating : GSTypedRequest<LogEventRequest_GetPlayerRating, LogEventResponse>
	{
		
		// Logs the server event "GetPlayerRating"; the answer comes back as a LogEventResponse.
		public LogEventRequest_GetPlayerRating() : base(".LogEventRequest"){
			request.AddString("eventKey", "GetPlayerRating");
		}
	}
}
