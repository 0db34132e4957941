using System;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
	public class ScriptMessage_PushMessage : ScriptMessage
	{
		
		// Constructor used to build strongly typed Messages of this type.
		public ScriptMessage_PushMessage (GSData data) : base(data){}
		
		// The listener receives Messages of this type; the static constructor registers the factory
		// that instantiates this strongly typed Message when a Message of this type is received.
		public static Action<ScriptMessage_PushMessage> Listener;
		/// <summary>
		/// The key must match the server's message name with its leading dot; registration happens
		/// only when this type is first used.
		/// </summary>
		static ScriptMessage_PushMessage () { GSMessage.handlers.Add (".ScriptMessage_PushMessage", Create); }
		static ScriptMessage_PushMessage Create(GSData data) { return new ScriptMessage_PushMessage(data); }
		
		// Method called by the SDK to handle invoking registered listeners
		public override void NotifyListeners()
		{
			// No listener means the message is ignored.
			if (Listener != null)
			{
				Listener(this);
			}
		}
	}
}
