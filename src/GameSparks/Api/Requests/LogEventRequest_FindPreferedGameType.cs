/*
 * Builds the request data for the "FindPreferedGameType" event; three setters add string fields
 * and one adds a number, each returning the same request so calls chain.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_FindPreferedGameType : GSTypedRequest<LogEventRequest_FindPreferedGameType, LogEventResponse>
	{
		
		// Logs the server event "FindPreferedGameType"; the answer comes back as a LogEventResponse.
		public LogEventRequest_FindPreferedGameType() : base(".LogEventRequest"){
			request.AddString("eventKey", "FindPreferedGameType");
		}
		
		/// <summary>
		/// The setters may be called in any order, since each one adds only its own key.
		/// </summary>
		public LogEventRequest_FindPreferedGameType Set_gameType( string value )
		{
			request.AddString("gameType", value);
			return this;
		}
		
		public LogEventRequest_FindPreferedGameType Set_gameMode( string value )
		{
			request.AddString("gameMode", value);
			return this;
		}
		
		public LogEventRequest_FindPreferedGameType Set_boardSize( string value )
		{
			request.AddString("boardSize", value);
			return this;
		}
		
		/// <summary>
		/// Rank is the only field here sent as a number.
		/// </summary>
		public LogEventRequest_FindPreferedGameType Set_rank( long value )
		{
			request.AddNumber("rank", value);
			return this;
		}
	}
}
