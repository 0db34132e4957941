/*
 * Builds a ReadGameMesssages event request. The constructor adds the event key, and the two
 * setters add ChallengeId as a string and LastMessageRead as a number, each returning this object
 * for chaining.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_ReadGameMesssages : GSTypedRequest<LogEventRequest_ReadGameMesssages, LogEventResponse>
	{
		
		// Logs the server event "ReadGameMesssages"; the answer comes back as a LogEventResponse.
		public LogEventRequest_ReadGameMesssages() : base(".LogEventRequest"){
			request.AddString("eventKey", "ReadGameMesssages");
		}
		
		public LogEventRequest_ReadGameMesssages Set_ChallengeId( string value )
		{
			request.AddString("ChallengeId", value);
			return this;
		}
		
		public LogEventRequest_ReadGameMesssages Set_LastMessageRead( long value )
		{
			request.AddNumber("LastMessageRead", value);
			return this;
		}
	}
}
