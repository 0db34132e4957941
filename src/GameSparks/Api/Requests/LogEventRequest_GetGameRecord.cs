using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_GetGameRecord : GSTypedRequest<LogEventRequest_GetGameRecord, LogEventResponse>
	{
		
		// Logs the server event "GetGameRecord"; the answer comes back as a LogEventResponse.
		public LogEventRequest_GetGameRecord() : base(".LogEventRequest"){
			request.AddString("eventKey", "GetGameRecord");
		}
		
		public LogEventRequest_GetGameRecord Set_GameId( string value )
		{
			request.AddString("GameId", value);
			return this;
		}
	}
}
