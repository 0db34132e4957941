/*
 * On Start, every object in activeObjects is activated and then every object in inactiveObjects is
 * deactivated, through NGUITools.SetActive.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuSceneUIInit: MonoBehaviour {
	[SerializeField]
	private List<GameObject> activeObjects;
	[SerializeField]
	private List<GameObject> inactiveObjects;

	protected void Start()
	{
		activeObjects.ForEach(go => NGUITools.SetActive(go, true));
		inactiveObjects.ForEach(go => NGUITools.SetActive(go, false));
	}
}
