/*
 * Test behaviour that writes connection text to a label; InternetResponse shows the response
 * string and ignores the status flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class InternetCheckTest : MonoBehaviour {

	public Text messageLabel;

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	public void CheckConnection()
	{
		messageLabel.text = "Checking connection";
	}

	public void InternetResponse(bool status, string response)
	{
		messageLabel.text = response;
	}
}
