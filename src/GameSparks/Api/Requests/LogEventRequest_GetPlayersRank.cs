using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_GetPlayersRank : GSTypedRequest<LogEventRequest_GetPlayersRank, LogEventResponse>
	{
		
		// Logs the server event "GetPlayersRank"; the answer comes back as a LogEventResponse.
		public LogEventRequest_GetPlayersRank() : base(".LogEventRequest"){
			request.AddString("eventKey", "GetPlayersRank");
		}
		
		public LogEventRequest_GetPlayersRank Set_players( GSData value )
		{
			request.AddObject("players", value);
			return this;
		}
	}
}
