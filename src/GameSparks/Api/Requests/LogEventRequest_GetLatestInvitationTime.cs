using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_GetLatestInvitationTime : GSTypedRequest<LogEventRequest_GetLatestInvitationTime, LogEventResponse>
	{
		
		// Logs the server event "GetLatestInvitationTime"; the answer comes back as a LogEventResponse.
		public LogEventRequest_GetLatestInvitationTime() : base(".LogEventRequest"){
			request.AddString("eventKey", "GetLatestInvitationTime");
		}
	}
}
