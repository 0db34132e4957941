/*
 * On enable, resets the scroll view's position after a quarter-second wait; on disable, moves it
 * back to its local origin.
 */
using UnityEngine;
using System.Collections;

public class ScrollViewManager : MonoBehaviour {

	public UIScrollView scrollView;
	// Use this for initialization
	void OnEnable () {
		if(scrollView == null)
			scrollView = gameObject.GetComponent<UIScrollView>();

		StartCoroutine(CR_Reset());
	}
	
	void OnDisable()
	{
		scrollView.transform.localPosition = Vector3.zero;
	}

	IEnumerator CR_Reset()
	{
		yield return new WaitForSeconds(0.25f);
		scrollView.ResetPosition();
	}
}
