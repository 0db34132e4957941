/*
 * Wraps Unity logging so plain logs and warnings print only in debug builds or the editor, while
 * errors and exceptions always print.
 */
using System;
using UnityEngine;

public static class DebugUtils
{
	public static bool CanLog
	{
		get { return Debug.isDebugBuild || Application.isEditor; }
	}

	public static void Log(object o)
	{
		if(CanLog)
			Debug.Log(o);
	}

	public static void LogWarning (object o)
	{
		if(CanLog)
			Debug.LogWarning(o);
	}

	public static void LogError (object o)
	{
		Debug.LogError(o);
	}

	public static void LogException (Exception ex)
	{
		Debug.LogException(ex);
	}
}
