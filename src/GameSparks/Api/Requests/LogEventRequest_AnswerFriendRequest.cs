/*
 * Builds the request data for the "AnswerFriendRequest" event: the constructor names the event,
 * and each setter adds one field and returns the same request, so the setters chain in one
 * expression before the request is sent.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest_AnswerFriendRequest : GSTypedRequest<LogEventRequest_AnswerFriendRequest, LogEventResponse>
	{
		
		// Logs the server event "AnswerFriendRequest"; the answer comes back as a LogEventResponse.
		public LogEventRequest_AnswerFriendRequest() : base(".LogEventRequest"){
			request.AddString("eventKey", "AnswerFriendRequest");
		}
		
		public LogEventRequest_AnswerFriendRequest Set_friendName( string value )
		{
			request.AddString("friendName", value);
			return this;
		}
		
		public LogEventRequest_AnswerFriendRequest Set_friendUserId( string value )
		{
			request.AddString("friendUserId", value);
			return this;
		}
		
		/// <summary>
		/// The reply code goes as a number, while the friend's name and id go as strings.
		/// </summary>
		public LogEventRequest_AnswerFriendRequest Set_friendRequestReplyCode( long value )
		{
			request.AddNumber("friendRequestReplyCode", value);
			return this;
		}
	}
}
