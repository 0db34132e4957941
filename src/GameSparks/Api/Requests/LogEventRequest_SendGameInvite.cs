/*
 * Builds a SendGameInvite event request. After the constructor adds the event key, each setter
 * adds one attribute and returns this object, so calls chain before sending.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_SendGameInvite : GSTypedRequest<LogEventRequest_SendGameInvite, LogEventResponse>
	{
		
		// Logs the server event "SendGameInvite"; the answer comes back as a LogEventResponse.
		public LogEventRequest_SendGameInvite() : base(".LogEventRequest"){
			request.AddString("eventKey", "SendGameInvite");
		}
		
		/// <summary>
		/// UserIds is passed as a GSData object and nested under its key, unlike the three string
		/// settings.
		/// </summary>
		public LogEventRequest_SendGameInvite Set_UserIds( GSData value )
		{
			request.AddObject("UserIds", value);
			return this;
		}
		
		public LogEventRequest_SendGameInvite Set_GameMode( string value )
		{
			request.AddString("GameMode", value);
			return this;
		}
		
		public LogEventRequest_SendGameInvite Set_GameType( string value )
		{
			request.AddString("GameType", value);
			return this;
		}
		
		public LogEventRequest_SendGameInvite Set_BoardSize( string value )
		{
			request.AddString("BoardSize", value);
			return this;
		}
	}
}
