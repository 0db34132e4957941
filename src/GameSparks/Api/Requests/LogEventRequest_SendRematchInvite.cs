/*
 * Builds a SendRematchInvite event request with the same attributes and key names as
 * SendGameInvite, plus PreviousMatch. The constructor adds the event key, and each setter adds one
 * attribute and returns this object for chaining.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_SendRematchInvite : GSTypedRequest<LogEventRequest_SendRematchInvite, LogEventResponse>
	{
		
		// Logs the server event "SendRematchInvite"; the answer comes back as a LogEventResponse.
		public LogEventRequest_SendRematchInvite() : base(".LogEventRequest"){
			request.AddString("eventKey", "SendRematchInvite");
		}
		
		public LogEventRequest_SendRematchInvite Set_UserIds( GSData value )
		{
			request.AddObject("UserIds", value);
			return this;
		}
		
		public LogEventRequest_SendRematchInvite Set_GameMode( string value )
		{
			request.AddString("GameMode", value);
			return this;
		}
		
		public LogEventRequest_SendRematchInvite Set_GameType( string value )
		{
			request.AddString("GameType", value);
			return this;
		}
		
		public LogEventRequest_SendRematchInvite Set_BoardSize( string value )
		{
			request.AddString("BoardSize", value);
			return this;
		}
		
		/// <summary>
		/// PreviousMatch is the one attribute that the SendGameInvite request does not carry; it is
		/// sent as a string.
		/// </summary>
		public LogEventRequest_SendRematchInvite Set_PreviousMatch( string value )
		{
			request.AddString("PreviousMatch", value);
			return this;
		}
	}
}
