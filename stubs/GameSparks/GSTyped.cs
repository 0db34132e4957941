// Stand-in for the GameSparks SDK's GSTypedRequest and GSTypedResponse (GameSparks.Core): a request
// is its data plus fluent setters; Send hands the data to GS and calls back with the typed response
// built from the answer.
using System;

namespace GameSparks.Core
{
	public class GSTypedRequest<TRequest, TResponse>
		where TRequest : GSTypedRequest<TRequest, TResponse>
		where TResponse : GSTypedResponse
	{
		protected GSRequestData request = new GSRequestData();

		public GSTypedRequest(string requestClass)
		{
			request.AddString("@class", requestClass);
		}

		// Durable requests are sent and answered like the others here.
		public TRequest SetDurable(bool durable)
		{
			return (TRequest)this;
		}

		public TRequest SetScriptData(GSData scriptData)
		{
			request.AddObject("scriptData", scriptData);
			return (TRequest)this;
		}

		public void Send(Action<TResponse> callback)
		{
			GS.Send(request, answer =>
			{
				TResponse response = (TResponse)Activator.CreateInstance(typeof(TResponse), answer);
				if (callback != null)
					callback(response);
			});
		}
	}

	public class GSTypedResponse
	{
		protected GSData response;

		public GSTypedResponse(GSData data)
		{
			response = data;
		}

		public GSData BaseData { get { return response; } }
		public bool HasErrors { get { return response.GetGSData("error") != null || response.GetString("error") != null; } }
		public GSData Errors { get { return response.GetGSData("error"); } }
		public GSData ScriptData { get { return response.GetGSData("scriptData"); } }
		public System.Collections.Generic.IDictionary<string, object> JSONData { get { return response.BaseData; } }
		public string JSONString { get { return response.JSON; } }
	}
}
