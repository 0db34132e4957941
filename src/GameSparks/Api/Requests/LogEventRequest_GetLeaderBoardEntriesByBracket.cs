/*
 * Wraps the GameSparks ".LogEventRequest" with its eventKey already set, so a caller only adds the
 * bracket number before sending it.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_GetLeaderBoardEntriesByBracket : GSTypedRequest<LogEventRequest_GetLeaderBoardEntriesByBracket, LogEventResponse>
	{
		
		// Logs the server event "GetLeaderBoardEntriesByBracket"; the answer comes back as a LogEventResponse.
		public LogEventRequest_GetLeaderBoardEntriesByBracket() : base(".LogEventRequest"){
			request.AddString("eventKey", "GetLeaderBoardEntriesByBracket");
		}
		
		/// <summary>
		/// Adds the bracket as a number attribute and returns this same request, so the call can
		/// chain into sending.
		/// </summary>
		public LogEventRequest_GetLeaderBoardEntriesByBracket Set_BracketNumber( long value )
		{
			request.AddNumber("BracketNumber", value);
			return this;
		}
	}
}
