// Stand-in for the GameSparks SDK's GS (GameSparks.Core): connection state, the saved session
// (auth token and user id kept in PlayerPrefs, as the SDK keeps them on the device), and the queue
// of answers, pushed messages and connection changes that GameSparksUnity delivers from its Update
// on a later frame than the one they were queued in. The server side is GSServer.
using System;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Messages;

namespace GameSparks.Core
{
	public static class GS
	{
		internal const string AuthTokenKey = "gamesparks.authtoken";
		internal const string UserIdKey = "gamesparks.userid";

		public static event Action<bool> GameSparksAvailable;
		public static event Action<string> GameSparksAuthenticated;

		public static bool Available { get; private set; }

		// True while connected with a saved session.
		public static bool Authenticated
		{
			get { return Available && PlayerPrefs.GetString(UserIdKey, "") != ""; }
		}

		static readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();
		static bool disconnected;
		static int nextRequestId;

		// Forgets the saved session (log out); the connection stays.
		public static void Reset()
		{
			PlayerPrefs.DeleteKey(AuthTokenKey);
			PlayerPrefs.DeleteKey(UserIdKey);
		}

		public static void Disconnect()
		{
			disconnected = true;
			Enqueue(() =>
			{
				Available = false;
				if (GameSparksAvailable != null)
					GameSparksAvailable(false);
			});
		}

		public static void Reconnect()
		{
			disconnected = false;
			Connect();
		}

		// Called from GameSparksUnity.Start and Reconnect: reaches the server stand-in if it is
		// reachable, then reports availability and the saved user id ("" when none).
		internal static void Connect()
		{
			Enqueue(() =>
			{
				if (disconnected)
					return;
				Available = GSServer.Reachable;
				if (GameSparksAvailable != null)
					GameSparksAvailable(Available);
				if (Available && GameSparksAuthenticated != null)
					GameSparksAuthenticated(PlayerPrefs.GetString(UserIdKey, ""));
			});
		}

		// A request's data as sent: copied now, answered by GSServer when delivered. A successful
		// answer to a sign-in request saves the session.
		internal static void Send(GSData request, Action<GSData> onAnswer)
		{
			GSData sent = GSData.FromJSON(request.JSON);
			sent.BaseData["requestId"] = (++nextRequestId).ToString();
			Enqueue(() =>
			{
				GSData answer = GSServer.Answer(sent, Available && !disconnected);
				string cls = sent.GetString("@class");
				if ((cls == ".AuthenticationRequest" || cls == ".RegistrationRequest" || cls == ".FacebookConnectRequest")
					&& !answer.ContainsKey("error") && !string.IsNullOrEmpty(answer.GetString("userId")))
				{
					PlayerPrefs.SetString(UserIdKey, answer.GetString("userId"));
					PlayerPrefs.SetString(AuthTokenKey, answer.GetString("authToken") ?? "");
				}
				onAnswer(answer);
			});
		}

		// A message pushed by the server: built by the factory registered for its class (a script
		// message's "@class" + "_" + "extCode" first), then its listeners are notified. Dropped
		// while not connected.
		internal static void Push(GSData message)
		{
			GSData pushed = GSData.FromJSON(message.JSON);
			Enqueue(() =>
			{
				if (!Available)
					return;
				string cls = pushed.GetString("@class") ?? "";
				string ext = pushed.GetString("extCode");
				Func<GSData, GSMessage> factory;
				if (!(ext != null && GSMessage.handlers.TryGetValue(cls + "_" + ext, out factory))
					&& !GSMessage.handlers.TryGetValue(cls, out factory))
					return;
				GSMessage built = factory(pushed);
				built.NotifyListeners();
				// A typed script message (ScriptMessage_X) is a script message too: the game hears
				// "InGameMessage" both ways (NotificationsManager, MatchMakingPanelController).
				if (built is ScriptMessage && !(built.GetType() == typeof(ScriptMessage)) && ScriptMessage.Listener != null)
					ScriptMessage.Listener((ScriptMessage)built);
			});
		}

		static void Enqueue(Action action)
		{
			queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
		}

		// Runs, in order, what was queued in earlier frames. An exception from a callback leaves
		// the rest for the next frame.
		internal static void Deliver()
		{
			int frame = Time.frameCount;
			while (queue.Count > 0 && queue[0].Key != frame)
			{
				Action action = queue[0].Value;
				queue.RemoveAt(0);
				action();
			}
		}
	}
}
