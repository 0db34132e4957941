// Stand-in for NGUI's UIPanel (alpha, clipping, clip region and offset, widget visibility) and UIDrawCall's
// Clipping kinds. Nothing is drawn.
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping
	{
		None,
		SoftClip,
	}
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	/// <summary>Clip area in the panel's space: centre in x,y, size in z,w.</summary>
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
	public Vector2 clipSoftness = new Vector2(4f, 4f);

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	/// <summary>The clip area moved by clipOffset; without clipping, the screen's size.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			if (clipping == UIDrawCall.Clipping.None)
				return new Vector4(clipOffset.x, clipOffset.y, Screen.width, Screen.height);
			return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w);
		}
	}

	/// <summary>Whether the widget is shown and, when this panel clips, overlaps its clip area.</summary>
	public bool IsVisible(UIWidget w)
	{
		if (w == null || mAlpha < 0.001f) return false;
		if (!w.enabled || !w.gameObject.activeInHierarchy || w.alpha < 0.001f) return false;
		if (clipping == UIDrawCall.Clipping.None) return true;

		Vector4 cr = finalClipRegion;
		float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
		foreach (Vector3 c in w.localCorners)
		{
			Vector3 p = transform.InverseTransformPoint(w.transform.TransformPoint(c));
			minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
			minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
		}
		float hw = cr.z * 0.5f, hh = cr.w * 0.5f;
		return maxX >= cr.x - hw && minX <= cr.x + hw && maxY >= cr.y - hh && minY <= cr.y + hh;
	}
}
