/*
 * Builds the request data for the "GetFriends" event, whose setters add a data type, an entry
 * count and an offset, each returning the same request so calls chain.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_GetFriends : GSTypedRequest<LogEventRequest_GetFriends, LogEventResponse>
	{
		
		// Logs the server event "GetFriends"; the answer comes back as a LogEventResponse.
		public LogEventRequest_GetFriends() : base(".LogEventRequest"){
			request.AddString("eventKey", "GetFriends");
		}
		
		public LogEventRequest_GetFriends Set_dataType( string value )
		{
			request.AddString("dataType", value);
			return this;
		}
		
		/// <summary>
		/// Entry count and offset go as numbers; the data type goes as a string.
		/// </summary>
		public LogEventRequest_GetFriends Set_entryCount( long value )
		{
			request.AddNumber("entryCount", value);
			return this;
		}
		
		public LogEventRequest_GetFriends Set_offset( long value )
		{
			request.AddNumber("offset", value);
			return this;
		}
	}
}
