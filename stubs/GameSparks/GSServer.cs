// The GameSparks stand-in's own control surface (not part of the SDK): the server is not rebuilt.
// host/ or a test sets Handler, which receives each request's data and returns the answer; it can
// push messages as the server would, make the server unreachable, and save a session on the device.
using System;
using UnityEngine;

namespace GameSparks.Core
{
	public static class GSServer
	{
		// Receives each request as GSData ("@class" such as ".LogEventRequest", "requestId", and the
		// request's fields: "eventKey" and the event attributes, "userName", "scriptData"...);
		// returns the answer. An answer with "error" makes the response's HasErrors true.
		public static Func<GSData, GSData> Handler;

		static bool? reachable;

		// Whether GS can connect and requests get answers; by default, when a Handler is set.
		// An unreachable server answers every request with {"error":{"error":"timeout"}}.
		public static bool Reachable
		{
			get { return reachable ?? Handler != null; }
			set { reachable = value; }
		}

		// A message as the server pushes it, e.g. {"@class":".ScriptMessage","extCode":"InGameMessage",
		// "data":{...}} or {"@class":".ChallengeStartedMessage","challenge":{...}}; delivered on a
		// later frame to its listeners if GS is connected then.
		public static void Push(GSData message)
		{
			GS.Push(message);
		}

		// Reads JSON text into GSData, for handlers' answers and pushed messages.
		public static GSData Parse(string json)
		{
			return GSData.FromJSON(json);
		}

		// A session saved on the device by an earlier sign-in: on connect GS reports this user id.
		public static void SaveSession(string userId, string authToken = "")
		{
			PlayerPrefs.SetString(GS.UserIdKey, userId);
			PlayerPrefs.SetString(GS.AuthTokenKey, authToken);
		}

		internal static GSData Answer(GSData request, bool connected)
		{
			GSData answer = connected && Reachable && Handler != null ? Handler(request) : null;
			return Parse(answer != null ? answer.JSON : "{\"error\":{\"error\":\"timeout\"}}");
		}
	}
}
