/*
 * Initializes the GameAnalytics SDK when this component's Start runs.
 */
using GameAnalyticsSDK;
using UnityEngine;

public class GAInit : MonoBehaviour
{
	protected void Start()
	{
		GameAnalytics.Initialize();
	}
}
