/*
 * Tests connectivity by requesting a fixed public page and passing true to a callback when the
 * request reports no error, false otherwise. CheckConnectivity must run as a coroutine; it first
 * shows a loading overlay and disposes the request after the callback.
 */
using UnityEngine;
using System.Collections;
using System;
using MivoNor.Utils;

public class InternetCheck : MonoSingleton<InternetCheck> {

	bool m_internetSourceAvailable = false;

	Action<bool> status;

	public IEnumerator CheckConnectivity(Action<bool> status)
	{
		MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...", LoadingManager.LoaderType.Transparent, false, false);

		WWW www = new WWW("https://google.com");

		yield return www;

		if(www.error == null)
		{
			status(true);
		}else
		{
			status(false);
		}
		www.Dispose();
	}

	bool m_internetStatus;
	IEnumerator CheckInternetConnection(Action<bool> status)
	{
		WWW www = new WWW("https://google.com");

		yield return www;

		if(www.error == null)
		{
			status(true);
		}else
		{
			status(false);
		}
	}
}
