// Stand-in for the GameSparks SDK's pushed messages (GameSparks.Api.Messages): GSMessage with the
// factory table keyed by message class (the game's ScriptMessage_X types add theirs), and the
// message types the game listens to, each with its static Listener.
using System;
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
	public abstract class GSMessage
	{
		// Message class (with a script message's "_" + extCode) -> factory. GS.Push looks here.
		public static IDictionary<string, Func<GSData, GSMessage>> handlers = new Dictionary<string, Func<GSData, GSMessage>>
		{
			{ ".ScriptMessage", (data) => new ScriptMessage(data) },
			{ ".ChallengeStartedMessage", (data) => new ChallengeStartedMessage(data) },
			{ ".MatchFoundMessage", (data) => new MatchFoundMessage(data) },
			{ ".MatchNotFoundMessage", (data) => new MatchNotFoundMessage(data) },
			{ ".SessionTerminatedMessage", (data) => new SessionTerminatedMessage(data) },
		};

		protected GSMessage(GSData data)
		{
			BaseData = data;
		}

		public GSData BaseData { get; private set; }

		public bool HasErrors { get { return BaseData.ContainsKey("error"); } }

		public abstract void NotifyListeners();
	}

	public class ScriptMessage : GSMessage
	{
		public static Action<ScriptMessage> Listener;

		public ScriptMessage(GSData data) : base(data) { }

		public GSData Data { get { return BaseData.GetGSData("data"); } }
		public string ExtCode { get { return BaseData.GetString("extCode"); } }

		public override void NotifyListeners()
		{
			if (Listener != null)
				Listener(this);
		}
	}

	public class ChallengeStartedMessage : GSMessage
	{
		public static Action<ChallengeStartedMessage> Listener;

		public ChallengeStartedMessage(GSData data) : base(data) { }

		// "challenge": {"challengeId":..., "shortCode":..., "scriptData":{...}}
		public _Challenge Challenge
		{
			get { GSData c = BaseData.GetGSData("challenge"); return c == null ? null : new _Challenge(c); }
		}

		public class _Challenge : GSData
		{
			public _Challenge(GSData data) : base(data.BaseData) { }

			public string ChallengeId { get { return GetString("challengeId"); } }
			public string ShortCode { get { return GetString("shortCode"); } }
			public GSData ScriptData { get { return GetGSData("scriptData"); } }
		}

		public override void NotifyListeners()
		{
			if (Listener != null)
				Listener(this);
		}
	}

	/// <summary>
	/// In this stub a found match exposes only BaseData. The SDK's MatchFoundMessage also has typed
	/// properties such as MatchId and Participants, so here those fields can be reached only
	/// through BaseData.
	/// </summary>
	public class MatchFoundMessage : GSMessage
	{
		public static Action<MatchFoundMessage> Listener;

		public MatchFoundMessage(GSData data) : base(data) { }

		public override void NotifyListeners()
		{
			if (Listener != null)
				Listener(this);
		}
	}

	public class MatchNotFoundMessage : GSMessage
	{
		public static Action<MatchNotFoundMessage> Listener;

		public MatchNotFoundMessage(GSData data) : base(data) { }

		public override void NotifyListeners()
		{
			if (Listener != null)
				Listener(this);
		}
	}

	public class SessionTerminatedMessage : GSMessage
	{
		public static Action<SessionTerminatedMessage> Listener;

		public SessionTerminatedMessage(GSData data) : base(data) { }

		public override void NotifyListeners()
		{
			if (Listener != null)
				Listener(this);
		}
	}
}
