/*
 * Builds an UpdateGameTurn event request. The constructor adds the event key, and each setter adds
 * one named attribute and returns this object, so the setters chain before the request is sent.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_UpdateGameTurn : GSTypedRequest<LogEventRequest_UpdateGameTurn, LogEventResponse>
	{
		
		// Logs the server event "UpdateGameTurn"; the answer comes back as a LogEventResponse.
		public LogEventRequest_UpdateGameTurn() : base(".LogEventRequest"){
			request.AddString("eventKey", "UpdateGameTurn");
		}
		
		public LogEventRequest_UpdateGameTurn Set_ChallengeId( string value )
		{
			request.AddString("ChallengeId", value);
			return this;
		}
		
		public LogEventRequest_UpdateGameTurn Set_Action( string value )
		{
			request.AddString("Action", value);
			return this;
		}
		
		/// <summary>
		/// NumOfLettersToReplace and Score are sent as numbers, Board, Rack and PlayerIds nest
		/// GSData objects, and ChallengeId and Action are strings.
		/// </summary>
		public LogEventRequest_UpdateGameTurn Set_NumOfLettersToReplace( long value )
		{
			request.AddNumber("NumOfLettersToReplace", value);
			return this;
		}
		
		/// <summary>
		/// Where PlayerTurn sends TurnBoardState and TurnRack, this request uses the keys Board and
		/// Rack.
		/// </summary>
		public LogEventRequest_UpdateGameTurn Set_Board( GSData value )
		{
			request.AddObject("Board", value);
			return this;
		}
		
		public LogEventRequest_UpdateGameTurn Set_Rack( GSData value )
		{
			request.AddObject("Rack", value);
			return this;
		}
		
		public LogEventRequest_UpdateGameTurn Set_Score( long value )
		{
			request.AddNumber("Score", value);
			return this;
		}
		
		public LogEventRequest_UpdateGameTurn Set_PlayerIds( GSData value )
		{
			request.AddObject("PlayerIds", value);
			return this;
		}
	}
}
