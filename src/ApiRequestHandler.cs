using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Persistent component that sends form requests. While one is in flight, new calls are queued and
/// replayed one at a time.
/// </summary>
public class ApiRequestHandler : MonoBehaviour {

	public static ApiRequestHandler instance;

	public static bool ifCreated;

	private Queue<ApiHandlerHelper> m_requestQueue = new Queue<ApiHandlerHelper>();

	private bool m_ifHandlerProcessing;

	private const float TimeOut = 8f;

	private void Awake()
	{
		// The static flag keeps the first instance across scene loads; later copies destroy
		// themselves.
		if(ifCreated == false)
		{
			DontDestroyOnLoad(this.gameObject);
			instance = this;
			ifCreated = true;
		}else
		{
			Destroy(this.gameObject);
		}
	}

	//	Use this function to hit request to server
	public void HitApi<T>(Hashtable hashtable, BaseManager manager, string endUrl, bool headerRequired = false, byte[] imageData = null)
	{
		// Returns at once; the outcome reaches manager.RequestCompleted or manager.ShowAlertAction
		// on a later frame.
		StartCoroutine (GenericRequestHandler<T>(hashtable, manager, endUrl, headerRequired, imageData));
	}

	IEnumerator GenericRequestHandler<T>(Hashtable hashtable, BaseManager manager, string endUrl, bool headerRequired = false, byte[] imageData = null)
	{
		WWW www = null;

		float elapsedTime = 0.0f;
		bool responseFailed = false;

		if(m_ifHandlerProcessing==false)
		{
			//		Creating form
			var form = CreateForm(hashtable);

			if(imageData!=null)
			{
				form.AddBinaryData("Key to identify data",imageData);
			}

			//		Creating header, Not using content length for Now
			var headers = form.headers;

			//		Adding headers if needed
			if(headerRequired == true)
			{
				AddHeaders();
			}

			if(hashtable!=null)
			{
				// Only requests with fields set the busy flag; a null hashtable sends without
				// blocking others.
				m_ifHandlerProcessing = true;
				www = HitServerForData(endUrl,form,headers);
			}
			else
			{
				www = HitServerForData(endUrl,null,headers);
			}

			// Elapsed time is summed from scaled Time.deltaTime, so with TimeOut 8 a request is
			// dropped after more than 8 seconds of game time, about 240 frames at 30 fps.
			while(!www.isDone)
			{
				if(elapsedTime > TimeOut)
				{
					responseFailed = true;
					www.Dispose();
					break;
				}

				elapsedTime = elapsedTime + Time.deltaTime;

				yield return null;
			}

			if(responseFailed == true)
			{
				// Clear the busy flag before replaying the queue, or the dequeued request would be
				// queued again.
				m_ifHandlerProcessing = false;
				CheckForOnHoldRequest();
				manager.ShowAlertAction("Error in Connection...Please try again later!");
			}else
			{
				//			Yield after response is recieved.
				yield return www; 

				EvaluateResponse<T>(www, manager);
				www.Dispose();
			}
		}else
		{
			//			If request is processing already then add it in queue and process later
			CreateRequetQueue<T>( hashtable,  manager,  endUrl, headerRequired, imageData );

			yield return null;
		}
	}

	//	Helper function to add headers
	private void AddHeaders()
	{

	}

	//	Adding Request on hold to queue if APIHandler is busy processing another request
	private void CreateRequetQueue<T>( Hashtable hashtable, BaseManager manager, string endUrl, bool ifHeaderRequired, byte[] data )
	{
		ApiHandlerHelper helper = new ApiHandlerHelper(manager, hashtable, endUrl, ifHeaderRequired, data);
		helper.StoreGenerticType<T>();
		m_requestQueue.Enqueue(helper);
	}

	//	Helper function to """Add Post Fields""" 
	private WWWForm CreateForm(Hashtable hashtable)
	{
		WWWForm form = new WWWForm();

		//		as we get hashtable add it into form paramertes
		if(hashtable!=null)
		{
			foreach (DictionaryEntry hash in hashtable)
			{
				// Keys and values are sent as their ToString text; a null value throws here.
				form.AddField(hash.Key.ToString(),hash.Value.ToString());
			}
		}

		return form;
	}

	//	Helper function to hit the server
	private WWW HitServerForData(string url, WWWForm formDetails, Dictionary<string,string> header)
	{
		WWW dataFromServer;

		if(formDetails!=null)
		{
			// A form body makes WWW send a POST; a null body makes it send a GET.
			dataFromServer = new WWW(url, formDetails.data, header);
		}else
		{
			dataFromServer = new WWW(url,null,header);
		}
		return dataFromServer;
	}

	//	Evaling response recieved from server
	private void EvaluateResponse<T>(WWW www, BaseManager manager)
	{
		// Success needs no transport error, a non-empty body, and a Status header containing
		// "200".
		if(www.error == null && www.text.Equals(string.Empty) == false)
		{
			// T must match the JSON shape, because members are filled by name; a body that does not
			// read as T is answered as a failed connection.
			T JSONDATA;
			try
			{
				JSONDATA = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(www.text);
			}
			catch(Newtonsoft.Json.JsonException)
			{
				this.m_ifHandlerProcessing = false;
				CheckForOnHoldRequest();
				manager.ShowAlertAction("Error in Connection...Please try again later! ");
				return;
			}

			//			Finding final response coming from server
			string statusReceived = string.Empty;
			if(www.responseHeaders.ContainsKey("Status"))
			{
				statusReceived = www.responseHeaders["Status"];
			}


			this.m_ifHandlerProcessing = false;

			//		Returning a successful response
			if(statusReceived.Contains("200"))
			{
				// Replay starts before the callback, so the next request is already running when
				// the manager handles this result.
				CheckForOnHoldRequest();

				manager.RequestCompleted<T>(JSONDATA);

			}else
			{
				CheckForOnHoldRequest();
				manager.ShowAlertAction("Error in Connection...Please try again later! ");
			}

		}else
		{
			this.m_ifHandlerProcessing = false;
			CheckForOnHoldRequest();

			manager.ShowAlertAction("Error in Connection...Please try again later! ");
		}
	}

	//	Check for if Queue has any request to process
	private void CheckForOnHoldRequest()
	{
		if(m_requestQueue.Count>0)
		{
			// Each completion replays only one queued request; the rest wait for later
			// completions.
			ApiHandlerHelper helper = m_requestQueue.Dequeue();

			//			Relaxing compiler here using reflection. Make sure we alwasys Hit API manually
			typeof(ApiRequestHandler)
				.GetMethod("HitApi", new Type[]{ typeof(Hashtable), typeof(BaseManager), typeof(string), typeof(bool), typeof(byte[]) })
				.MakeGenericMethod(helper.responseType)
				.Invoke(this, new object[]{ helper.hashtable, helper.manager, helper.endUrl, helper.ifHeaderRequired, helper.imageData });
		}
	}
}
