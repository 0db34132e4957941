/*
 * Builds a PlayerTurn event request by chaining setters. Each setter adds one named attribute to
 * the request that the base constructor set up, then returns this object so the next setter can
 * follow before the request is sent.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_PlayerTurn : GSTypedRequest<LogEventRequest_PlayerTurn, LogEventResponse>
	{
		
		// Logs the server event "PlayerTurn"; the answer comes back as a LogEventResponse.
		public LogEventRequest_PlayerTurn() : base(".LogEventRequest"){
			request.AddString("eventKey", "PlayerTurn");
		}
		
		public LogEventRequest_PlayerTurn Set_ChallengeId( string value )
		{
			request.AddString("ChallengeId", value);
			return this;
		}
		
		public LogEventRequest_PlayerTurn Set_Action( string value )
		{
			request.AddString("Action", value);
			return this;
		}
		
		public LogEventRequest_PlayerTurn Set_Score( long value )
		{
			request.AddNumber("Score", value);
			return this;
		}
		
		/// <summary>
		/// The three GSData setters nest a whole object under their key rather than a flat value.
		/// </summary>
		public LogEventRequest_PlayerTurn Set_TurnBoardState( GSData value )
		{
			request.AddObject("TurnBoardState", value);
			return this;
		}
		
		public LogEventRequest_PlayerTurn Set_TurnRack( GSData value )
		{
			request.AddObject("TurnRack", value);
			return this;
		}
		
		public LogEventRequest_PlayerTurn Set_TurnWordsMade( GSData value )
		{
			request.AddObject("TurnWordsMade", value);
			return this;
		}
		
		public LogEventRequest_PlayerTurn Set_FromDevice( string value )
		{
			request.AddString("FromDevice", value);
			return this;
		}
	}
}
