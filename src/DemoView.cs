/*
 * Writes request progress, results and errors into one label, driven by the demo manager's events.
 * Handlers are attached only while enabled, so replies that arrive while disabled leave the label
 * showing the fetching text.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemoView : MonoBehaviour
{

	private DemoManager m_demoManager;

	public Text message;

	private void Awake()
	{
		m_demoManager = DemoManager.InstantiateDemoManager();
	}

	private void OnEnable()
	{
		m_demoManager.onResponseReceived +=ResponseReceivedFromServer;
		m_demoManager.errorReceived+=ShowError;
	}

	private void OnDisable()
	{
		m_demoManager.onResponseReceived -=ResponseReceivedFromServer;
		m_demoManager.errorReceived-=ShowError;
	}

	public void HitApiForDummyData()
	{
		message.text = "Fetcing data from server";
		m_demoManager.FetchDummyData();
	}

	private void ResponseReceivedFromServer()
	{
		message.text = "Response Received is "+m_demoManager.demoResponseModel.text;
	}

	private void ShowError(string errorMessage)
	{
		message.text = errorMessage;
	}

}
