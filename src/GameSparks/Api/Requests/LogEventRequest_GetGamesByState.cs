/*
 * Builds the request data for the "GetGamesByState" event; each setter adds one field and returns
 * the same request, so calls chain.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_GetGamesByState : GSTypedRequest<LogEventRequest_GetGamesByState, LogEventResponse>
	{
		
		// Logs the server event "GetGamesByState"; the answer comes back as a LogEventResponse.
		public LogEventRequest_GetGamesByState() : base(".LogEventRequest"){
			request.AddString("eventKey", "GetGamesByState");
		}
		
		/// <summary>
		/// States goes as a nested GSData object, not as a single string or number.
		/// </summary>
		public LogEventRequest_GetGamesByState Set_States( GSData value )
		{
			request.AddObject("States", value);
			return this;
		}
		
		/// <summary>
		/// Page number and entry count go as numbers.
		/// </summary>
		public LogEventRequest_GetGamesByState Set_PageNumber( long value )
		{
			request.AddNumber("PageNumber", value);
			return this;
		}
		
		public LogEventRequest_GetGamesByState Set_NumOfEntries( long value )
		{
			request.AddNumber("NumOfEntries", value);
			return this;
		}
	}
}
