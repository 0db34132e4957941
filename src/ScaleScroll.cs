using UnityEngine;

public class ScaleScroll : MonoBehaviour {

	//Horizontal Scale
	public UIScrollView parentScroll;

	void Update () {
	
		if(parentScroll != null)
		{
			float clipRegion_Center_X = parentScroll.panel.finalClipRegion.x;
			Vector3 childLocalPosition = transform.localPosition;
			float childMoveScreen_X = Mathf.Abs(childLocalPosition.x - clipRegion_Center_X);
			// Scale follows horizontal distance from the clip centre: centre 100 and an item at
			// 150 give scale 0.5.
			float scaleRatio = childMoveScreen_X/clipRegion_Center_X;
			transform.localScale = new Vector3(scaleRatio, scaleRatio, 1f);
		}
	}
}
