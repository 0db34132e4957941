/*
 * Computes how far a content rectangle must move to sit inside the panel's clip area, passing the
 * constraint to NGUIMath.ConstrainRect; soft clipping shrinks that area by its softness on each
 * side.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpringEffectScroll  {

	private UIGrid uiGridWidget;
	private UITable uiTableWidget;
	private UIPanel panel;



	public  Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max, bool SnapToTopOfGrid = false)
	{
		Debug.Log("CalculateConstrainOffset");
		Vector4 bounds = panel.finalClipRegion;
		// The clip region is a centre plus a size, so a 400 by 600 region centred at 0,0 gives an
		// area from -200,-300 to 200,300, and softness 4,4 narrows it to -196,-296 and 196,296.
		float hw = bounds.z * 0.5f;
		float hh = bounds.w * 0.5f;

		Vector2 minRect = new Vector2(min.x, min.y);
		Vector2 maxRect = new Vector2(max.x, max.y);
		Vector2 minArea = new Vector2(bounds.x - hw, bounds.y - hh);
		Vector2 maxArea = new Vector2(bounds.x + hw, bounds.y + hh);

		if(SnapToTopOfGrid)
		{
			if(uiGridWidget != null || uiTableWidget != null)
			{
				List<Transform> list;
				if (uiGridWidget != null) list = uiGridWidget.GetChildList();
				else list = uiTableWidget.GetChildList();

				Debug.Log("child count is "+list.Count);
				// Only lists with one to seven children adjust minRect.y, using the last child's
				// extent when clipOffset.y is positive and the first child's otherwise.
				if(list.Count > 0 && list.Count < 8)
				{
					if(panel.clipOffset.y > 0f)
					{
						UIWidget bottomWidget = list[list.Count - 1].GetComponent<UIWidget>();
						float bottomExtent = bottomWidget.CalculateBounds().extents.y;
						float maxAreaMinPos = -bounds.w;
						maxAreaMinPos += bottomExtent;
						if(maxAreaMinPos < minRect.y)
						{
							minRect.y = maxAreaMinPos;
						}
					}
					else
					{
						UIWidget topWidget = list[0].GetComponent<UIWidget>();
						float topExtent = topWidget.CalculateBounds().extents.y;
						float maxAreaMaxPos = bounds.w;
						maxAreaMaxPos += topExtent;
						if(maxAreaMaxPos > minRect.y)
						{
							minRect.y = maxAreaMaxPos;
						}
					}
				}
			}
		}


		if (panel.clipping == UIDrawCall.Clipping.SoftClip)
		{
			minArea.x += panel.clipSoftness.x;
			minArea.y += panel.clipSoftness.y;
			maxArea.x -= panel.clipSoftness.x;
			maxArea.y -= panel.clipSoftness.y;
		}
		return NGUIMath.ConstrainRect(minRect, maxRect, minArea, maxArea);

	}
}
