/*
 * Builds a SearchForGame event request. The base constructor targets the log-event request type,
 * the constructor adds the event key, and each setter adds one attribute and returns this object
 * for chaining.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_SearchForGame : GSTypedRequest<LogEventRequest_SearchForGame, LogEventResponse>
	{
		
		// Logs the server event "SearchForGame"; the answer comes back as a LogEventResponse.
		public LogEventRequest_SearchForGame() : base(".LogEventRequest"){
			request.AddString("eventKey", "SearchForGame");
		}
		
		public LogEventRequest_SearchForGame Set_BoardSize( string value )
		{
			request.AddString("BoardSize", value);
			return this;
		}
		
		public LogEventRequest_SearchForGame Set_GameMode( string value )
		{
			request.AddString("GameMode", value);
			return this;
		}
		
		public LogEventRequest_SearchForGame Set_GameType( string value )
		{
			request.AddString("GameType", value);
			return this;
		}
		
		/// <summary>
		/// Rank is the only numeric attribute; BoardSize, GameMode and GameType are sent as
		/// strings.
		/// </summary>
		public LogEventRequest_SearchForGame Set_Rank( long value )
		{
			request.AddNumber("Rank", value);
			return this;
		}
	}
}
