/*
 * Builds a GetUsers event request. The constructor fixes the event key, and each setter adds one
 * named attribute and returns the same object, so calls chain before sending.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_GetUsers : GSTypedRequest<LogEventRequest_GetUsers, LogEventResponse>
	{
		
		// Logs the server event "GetUsers"; the answer comes back as a LogEventResponse.
		public LogEventRequest_GetUsers() : base(".LogEventRequest"){
			request.AddString("eventKey", "GetUsers");
		}
		
		public LogEventRequest_GetUsers Set_nameToSearch( string value )
		{
			request.AddString("nameToSearch", value);
			return this;
		}
		
		/// <summary>
		/// offset and entryCount are sent as numbers, and nameToSearch is sent as a string.
		/// </summary>
		public LogEventRequest_GetUsers Set_offset( long value )
		{
			request.AddNumber("offset", value);
			return this;
		}
		
		public LogEventRequest_GetUsers Set_entryCount( long value )
		{
			request.AddNumber("entryCount", value);
			return this;
		}
	}
}
