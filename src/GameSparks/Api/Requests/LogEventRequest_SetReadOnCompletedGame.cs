using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_SetReadOnCompletedGame : GSTypedRequest<LogEventRequest_SetReadOnCompletedGame, LogEventResponse>
	{
		
		// Logs the server event "SetReadOnCompletedGame"; the answer comes back as a LogEventResponse.
		public LogEventRequest_SetReadOnCompletedGame() : base(".LogEventRequest"){
			request.AddString("eventKey", "SetReadOnCompletedGame");
		}
		
		public LogEventRequest_SetReadOnCompletedGame Set_recordId( string value )
		{
			request.AddString("recordId", value);
			return this;
		}
	}
}
