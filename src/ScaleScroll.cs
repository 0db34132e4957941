using UnityEngine;

public class ScaleScroll : MonoBehaviour {

	//Horizontal Scale
	public UIScrollView parentScroll;

	void Update () {
	
		if(parentScroll != null)
		{
			float clipRegion_Center_X = parentScroll.panel.finalClipRegion.x;
			float clipRegion_Width = parentScroll.panel.finalClipRegion.z;
			Vector3 childLocalPosition = transform.localPosition;
			float childMoveScreen_X = Mathf.Abs(childLocalPosition.x - clipRegion_Center_X);
			// Scale falls with horizontal distance from the clip centre: full size at the centre,
			// none a clip width away; width 400 and an item 100 from the centre give scale 0.75.
			float scaleRatio = Mathf.Clamp01(1f - childMoveScreen_X/clipRegion_Width);
			transform.localScale = new Vector3(scaleRatio, scaleRatio, 1f);
		}
	}
}
