using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_GetAppVersion : GSTypedRequest<LogEventRequest_GetAppVersion, LogEventResponse>
	{
		
		// Logs the server event "GetAppVersion"; the answer comes back as a LogEventResponse.
		public LogEventRequest_GetAppVersion() : base(".LogEventRequest"){
			request.AddString("eventKey", "GetAppVersion");
		}
	}
}
