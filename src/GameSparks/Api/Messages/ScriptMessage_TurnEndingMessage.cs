using System;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
	public class ScriptMessage_TurnEndingMessage : ScriptMessage
	{
		
		// Constructor used to build strongly typed Messages of this type.
		public ScriptMessage_TurnEndingMessage (GSData data) : base(data){}
		
		// The listener receives Messages of this type; the static constructor registers the factory
		// that instantiates this strongly typed Message when a Message of this type is received.
		public static Action<ScriptMessage_TurnEndingMessage> Listener;
		/// <summary>
		/// C# runs this static constructor once, when the type is first touched, so turn-ending
		/// messages get no factory before then.
		/// </summary>
		static ScriptMessage_TurnEndingMessage () { GSMessage.handlers.Add (".ScriptMessage_TurnEndingMessage", Create); }
		static ScriptMessage_TurnEndingMessage Create(GSData data) { return new ScriptMessage_TurnEndingMessage(data); }
		
		// Method called by the SDK to handle invoking registered listeners
		public override void NotifyListeners()
		{
			// Skipped when no listener is assigned.
			if (Listener != null)
			{
				Listener(this);
			}
		}
	}
}
