/*
 * Builds a SendFriendRequest event request. The constructor adds the event key, and the two
 * setters add friendName and friendUserId as strings, returning this object so both can be chained
 * in one expression.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_SendFriendRequest : GSTypedRequest<LogEventRequest_SendFriendRequest, LogEventResponse>
	{
		
		// Logs the server event "SendFriendRequest"; the answer comes back as a LogEventResponse.
		public LogEventRequest_SendFriendRequest() : base(".LogEventRequest"){
			request.AddString("eventKey", "SendFriendRequest");
		}
		
		public LogEventRequest_SendFriendRequest Set_friendName( string value )
		{
			request.AddString("friendName", value);
			return this;
		}
		
		public LogEventRequest_SendFriendRequest Set_friendUserId( string value )
		{
			request.AddString("friendUserId", value);
			return this;
		}
	}
}
