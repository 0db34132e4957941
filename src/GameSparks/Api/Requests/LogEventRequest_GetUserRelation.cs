using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_GetUserRelation : GSTypedRequest<LogEventRequest_GetUserRelation, LogEventResponse>
	{
		
		// Logs the server event "GetUserRelation"; the answer comes back as a LogEventResponse.
		public LogEventRequest_GetUserRelation() : base(".LogEventRequest"){
			request.AddString("eventKey", "GetUserRelation");
		}
		
		public LogEventRequest_GetUserRelation Set_otherPlayerId( string value )
		{
			request.AddString("otherPlayerId", value);
			return this;
		}
	}
}
