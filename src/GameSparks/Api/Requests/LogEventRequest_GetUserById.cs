/*
 * Wraps the GameSparks ".LogEventRequest" with its eventKey set to GetUserById. A caller chains
 * Set_userId, which adds the id as a string, and Set_userType, which adds the type as a number.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_GetUserById : GSTypedRequest<LogEventRequest_GetUserById, LogEventResponse>
	{
		
		// Logs the server event "GetUserById"; the answer comes back as a LogEventResponse.
		public LogEventRequest_GetUserById() : base(".LogEventRequest"){
			request.AddString("eventKey", "GetUserById");
		}
		
		/// <summary>
		/// Each setter returns this same request, so both setters can chain before sending.
		/// </summary>
		public LogEventRequest_GetUserById Set_userId( string value )
		{
			request.AddString("userId", value);
			return this;
		}
		
		public LogEventRequest_GetUserById Set_userType( long value )
		{
			request.AddNumber("userType", value);
			return this;
		}
	}
}
