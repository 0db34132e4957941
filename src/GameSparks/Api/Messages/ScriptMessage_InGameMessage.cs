using System;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
	public class ScriptMessage_InGameMessage : ScriptMessage
	{
		
		// Constructor used to build strongly typed Messages of this type.
		public ScriptMessage_InGameMessage (GSData data) : base(data){}
		
		// The listener receives Messages of this type; the static constructor registers the factory
		// that instantiates this strongly typed Message when a Message of this type is received.
		public static Action<ScriptMessage_InGameMessage> Listener;
		/// <summary>
		/// Runs once, on first use of the type (for example assigning Listener); until then this
		/// message name has no factory.
		/// </summary>
		static ScriptMessage_InGameMessage () { GSMessage.handlers.Add (".ScriptMessage_InGameMessage", Create); }
		static ScriptMessage_InGameMessage Create(GSData data) { return new ScriptMessage_InGameMessage(data); }
		
		// Method called by the SDK to handle invoking registered listeners
		public override void NotifyListeners()
		{
			// With no listener set, the message is dropped.
			if (Listener != null)
			{
				Listener(this);
			}
		}
	}
}
