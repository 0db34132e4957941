/*
 * Single shared manager that asks the shared request handler for a demo model at a fixed address
 * and reports outcomes through two events. The handler reference is read once, on first creation,
 * so ApiRequestHandler must have run Awake before InstantiateDemoManager is first called.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameSparks.Api.Responses;
using MivoNor.Utils;

public class DemoManager : BaseManager
{

	private static DemoManager m_manager;
	public event Action onResponseReceived;
	public event Action<string> errorReceived;

	public DemoResponseModel demoResponseModel;

	private ApiRequestHandler m_apiHandler;

	private string m_dummyURL = "http://www.mocky.io/v2/585ba3b81200007a0556416b";

	private DemoManager(){}

	public static DemoManager InstantiateDemoManager()
	{
		if(m_manager==null)
		{
			m_manager = new DemoManager();
			m_manager.m_apiHandler = ApiRequestHandler.instance;
		}
		return m_manager;
	}

	public void FetchDummyData()
	{
		m_apiHandler.HitApi<DemoResponseModel>(null, m_manager, m_dummyURL);
	}

	//	CALL BUSINESS LOGIC TO PROCESS RESPONSE
	public override void RequestCompleted<T>(T responseObject)
	{
		// For a T of DemoResponseModel the object comes back unchanged; any other T fails at this
		// conversion or at the cast.
		var Response = Convert.ChangeType(responseObject,typeof(T));
		demoResponseModel = (DemoResponseModel)Response;

		if(onResponseReceived!=null)
		{
			onResponseReceived();
		}
	}

	//	MOSTLY USED FOR ERROR LOGIC
	public override void ShowAlertAction (string message)
	{
		if(errorReceived!=null)
		{
			errorReceived(message);
		}
	}
}
